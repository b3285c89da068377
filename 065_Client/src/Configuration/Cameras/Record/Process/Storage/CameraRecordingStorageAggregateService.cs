/*
 * Converts camera identifiers into server and database id pairs and asks a storage facade for
 * per-camera recording storage aggregates. One overload passes results straight into a
 * caller-supplied sink. The other builds its own sink that collects items into a list, waits for
 * posting to finish or ten minutes to pass, and returns the list. Both skip the facade entirely
 * when the camera list is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using CA.Core.Remoting;
using Client.Common;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Cameras.Record.Process.Storage;

internal class CameraRecordingStorageAggregateService : ICameraRecordingStorageAggregateService
{
    private readonly ICameraRecordingStorageFacade cameraRecordingStorageFacade;

    public CameraRecordingStorageAggregateService(ICameraRecordingStorageFacade cameraRecordingStorageFacade)
    {
        this.cameraRecordingStorageFacade = cameraRecordingStorageFacade;
    }

    /// <summary>
    /// Results reach the caller's sink as the facade posts them; this overload only awaits the
    /// facade call and never waits on the sink's own completion.
    /// </summary>
    public async Task GetStorageAggregateAsync(IReadOnlyList<CameraId> cameraIds, IResults<CameraRecordingStorageAggregateDto> results, CancellationToken ct)
    {
        if (cameraIds == null || cameraIds.Count == 0)
        {
            return;
        }

        var cameraIdDtos = new List<WindowsClientApi.Common.IdDto>(cameraIds.Count);
        foreach (var cameraId in cameraIds)
        {
            cameraIdDtos.Add(new WindowsClientApi.Common.IdDto((Guid)cameraId.ServerId, cameraId.DatabaseId));
        }

        await cameraRecordingStorageFacade.GetCameraStorageAggregatesAsync(cameraIdDtos, results, ct).ConfigureAwait(false);
    }

    public async Task<IReadOnlyList<CameraRecordingStorageAggregateDto>> GetStorageAggregateAsync(IReadOnlyList<CameraId> cameraIds, CancellationToken ct)
    {
        if (cameraIds == null || cameraIds.Count == 0)
        {
            return new List<CameraRecordingStorageAggregateDto>();
        }

        var recordingStoragesResult = new List<CameraRecordingStorageAggregateDto>();
        var remoteResults = new RemoteResults<CameraRecordingStorageAggregateDto>(
            (dto) =>
            {
                // Adds happen under a lock that the timeout path also takes to read the count, so
                // adding and counting never overlap.
                lock (recordingStoragesResult)
                {
                    recordingStoragesResult.Add(dto);
                }
            });

        var cameraIdDtos = new List<WindowsClientApi.Common.IdDto>(cameraIds.Count);
        foreach (var cameraId in cameraIds)
        {
            cameraIdDtos.Add(new WindowsClientApi.Common.IdDto((Guid)cameraId.ServerId, cameraId.DatabaseId));
        }

        // Finishing this call is not taken as the end of posting, so the wait below on
        // WhenPostedAsync is still needed before the list is complete.
        await cameraRecordingStorageFacade.GetCameraStorageAggregatesAsync(cameraIdDtos, remoteResults, ct).ConfigureAwait(false);

        var whenPostedTask = remoteResults.WhenPostedAsync(ct);
        var timeoutTask = Task.Delay(TimeSpan.FromMinutes(10), ct);

        // If the ten-minute delay finishes first, this throws with the count received so far. A
        // cancelled token can complete either task, so a cancellation is rethrown as such here.
        if (await Task.WhenAny(whenPostedTask, timeoutTask).ConfigureAwait(false) == timeoutTask)
        {
            ct.ThrowIfCancellationRequested();
            int receivedCount;
            lock (recordingStoragesResult)
            {
                receivedCount = recordingStoragesResult.Count;
            }
            throw new TimeoutException($"Timeout waiting for camera storage aggregates. Received {receivedCount}/{cameraIds.Count}");
        }

        // Task.WhenAny does not throw, so awaiting the finished posting task here surfaces any
        // fault or cancellation it ended with.
        await whenPostedTask.ConfigureAwait(false);

        return recordingStoragesResult;
    }
}
