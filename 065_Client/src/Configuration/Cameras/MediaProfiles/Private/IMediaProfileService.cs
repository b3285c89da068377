/*
 * Internal service for camera media profiles on a server. It reads profile configurations, reads
 * per-camera profiles, pushes updates, and exposes an event for profile changes. Every call is
 * asynchronous and cancellable.
 */
namespace Client.Configuration.Cameras.MediaProfiles.Private
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Streaming.MediaStreaming;

    internal interface IMediaProfileService
    {
        event EventHandler OnMediaProfileChanged;

        /// <summary>
        /// cameraIds defaults to null and comes after the token, so callers may leave it out.
        /// </summary>
        Task<IEnumerable<MediaProfileConfigurationsDto>> GetMediaProfileConfigurationsAsync(
            ServerId serverId,
            CancellationToken ct,
            IEnumerable<int> cameraIds = null);

        Task<IEnumerable<CameraMediaProfilesDto>> GetCameraMediaProfilesAsync(
            ServerId serverId,
            IEnumerable<int> cameraIds,
            CancellationToken ct);

        /// <summary>
        /// Returns UpdateFailedResultDto items rather than a flag, so callers inspect the sequence
        /// to find failures.
        /// </summary>
        Task<IEnumerable<UpdateFailedResultDto>> UpdateMediaProfilesAsync(
            ServerId serverId,
            IEnumerable<MediaProfileUpdateDto> mediaProfileUpdateDtos,
            CancellationToken ct);
    }
}
