// Stand-in for the ACS server's PTZ autotracking facade: the object each camera tracks, as the live view's
// autotracking sets it; the devices' autotracking events are not served.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.VideoSourceHandling.PtzAutotracking;

namespace AcsServerHost
{
    public sealed class PtzAutotrackingFacade : IPtzAutotrackingFacade
    {
        /// <summary>The object each camera (by its id) tracks, as last set (-1: none).</summary>
        public ConcurrentDictionary<int, int> Targets { get; } = new ConcurrentDictionary<int, int>();

        public Task SubscribePtzAutotrackingEventAsync(IdDto deviceId, IRemoteResults<PtzAutotrackingEventDto> partialResult, CancellationToken ct) =>
            throw new NotSupportedException("Only the autotracking target is served by the stand-in");

        public Task SetPtzAutotrackingTargetAsync(CameraIdDto cameraId, int objectId, CancellationToken ct)
        {
            Targets[cameraId.CameraId] = objectId;
            return Task.CompletedTask;
        }
    }
}
