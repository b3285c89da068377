/*
 * Fetches media profiles for several cameras on one server and returns them as one read-only list
 * of DTOs. The cancellation token lets callers abandon the request.
 */
namespace Client.Configuration.Cameras.MediaProfiles
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Threading;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Streaming.MediaStreaming;

    public interface ICameraMediaProfileService
    {
        Task<IReadOnlyList<CameraMediaProfilesDto>> GetCameraMediaProfilesAsync(
            ServerId serverId,
            IEnumerable<int> cameraIds,
            CancellationToken ct);
    }
}
