/*
 * Turns plain integer camera ids into CameraId values on one server and forwards them to the media
 * profile service, returning the fetched profiles as a list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private
{
    internal class CameraMediaProfileService : ICameraMediaProfileService
    {
        private readonly IMediaProfileService mediaProfileService;

        public CameraMediaProfileService(IMediaProfileService mediaProfileService)
        {
            this.mediaProfileService = mediaProfileService;
        }

        public async Task<IReadOnlyList<CameraMediaProfilesDto>> GetCameraMediaProfilesAsync(ServerId serverId,
            IEnumerable<int> cameraIds, CancellationToken ct)
        {
            // Every id is paired with the same serverId, and ToList builds the list once before
            // the asynchronous call.
            var mediaProfiles = await mediaProfileService.GetCameraMediaProfilesAsync(cameraIds.Select(id => new Client.Common.CameraId(id, serverId)).ToList(), ct);
            return mediaProfiles.ToList();
        }
    }
}
