using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Media profile settings per camera.
    /// </summary>
    [ServiceContract]
    public interface IMediaProfileFacade
    {
        /// <summary>
        /// Retrieves media profile configurations from a collection of cameras
        /// </summary>
        /// <param name="ct">Cancellation</param>
        /// <param name="cameraIds">Empty list or null means all cameras</param>
        /// <returns>List of media profile configuration per camera</returns>
        Task<IEnumerable<MediaProfileConfigurationsDto>> GetMediaProfileConfigurationsAsync(ServerIdDto serverId, CancellationToken ct, IEnumerable<int> cameraIds = null);

        /// <summary>
        /// Update the values of the specified media profiles
        /// </summary>
        /// <param name="mediaProfileUpdateDtos">Media profile settings to update</param>
        /// <param name="ct">Cancellation</param>
        Task<IEnumerable<UpdateFailedResultDto>> UpdateMediaProfilesAsync(ServerIdDto serverId, IEnumerable<MediaProfileUpdateDto> mediaProfileUpdateDtos, CancellationToken ct);

        /// <summary>
        /// Looks up profiles by camera id without naming a server.
        /// </summary>
        Task<IEnumerable<CameraMediaProfilesDto>> GetCameraMediaProfilesAsync(IEnumerable<IdDto> cameraIds, CancellationToken ct);

        /// <summary>
        /// Posts the media profile configuration of each camera to results as the servers answer.
        /// </summary>
        Task GetMediaProfileConfigurationsWithResultsAsync(IEnumerable<IdDto> cameraIds, Telvonex.Core.IResults<MediaProfileConfigurationsDto> results, CancellationToken ct);

        /// <summary>
        /// Updates the given media profiles on the servers of their cameras (each update names its server).
        /// </summary>
        Task<IEnumerable<UpdateFailedResultDto>> UpdateMediaProfilesAsync(IEnumerable<MediaProfileUpdateDto> mediaProfileUpdateDtos, bool useRpc, CancellationToken ct);
    }
}
