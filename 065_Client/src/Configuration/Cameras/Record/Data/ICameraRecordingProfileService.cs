/*
 * Fetches recording profiles for cameras in two forms: streamed into an IResults sink, or awaited
 * as one complete read-only list. The cancellation token defaults to none in both.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Client.Common;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Cameras.Record.Data;

public interface ICameraRecordingProfileService
{
    Task GetRecordingProfileAsync(IReadOnlyList<CameraId> cameraIds, IResults<CameraRecordingProfileDto> results, CancellationToken ct = default);
    Task<IReadOnlyList<CameraRecordingProfileDto>> GetRecordingProfileAsync(IReadOnlyList<CameraId> cameraIds, CancellationToken ct = default);
}
