/*
 * Fetches recording storage aggregates for cameras, either streamed into an IResults sink or
 * returned as one read-only list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Client.Common;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Cameras.Record.Process.Storage;

public interface ICameraRecordingStorageAggregateService
{
    /// <summary>
    /// This overload reports its data through results and returns no data itself.
    /// </summary>
    Task GetStorageAggregateAsync(IReadOnlyList<CameraId> cameraIds, IResults<CameraRecordingStorageAggregateDto> results,
        CancellationToken ct = default);

    Task<IReadOnlyList<CameraRecordingStorageAggregateDto>>
        GetStorageAggregateAsync(IReadOnlyList<CameraId> cameraIds, CancellationToken ct = default);
}
