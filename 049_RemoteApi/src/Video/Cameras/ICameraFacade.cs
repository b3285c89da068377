using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Video.Cameras
{
    /// <summary>
    /// Camera info, renaming and access checks.
    /// </summary>
    [ServiceContract]
    public interface ICameraFacade
    {
        /// <summary>
        /// Updates camera info on either single camera or multiple cameras at once.
        /// If the camera could not be updated as specified in CameraDto, the Exception property 
        /// of the camera in question will include an exception
        /// </summary>
        /// <param name="cameraDtos">Camera info to update</param>
        /// <param name="ct">Cancelation token</param>
        /// <returns>List of IDs and exceptions for cameras that could not be updated properly</returns>
        Task<IEnumerable<EditCameraResultDto>> EditCamerasAsync(IEnumerable<EditCameraDto> cameraDtos, CancellationToken ct);

        /// <summary>
        /// Retrieves information about all cameras
        /// </summary>
        /// <returns>Camera info</returns>
        Task<IEnumerable<CameraDto>> GetAllCameraInfosAsync(ServerIdDto serverId);
        /// <summary>
        /// Same as GetAllCameraInfosAsync, but for every server in the system.
        /// </summary>
        Task<IEnumerable<CameraDto>> GetAllCameraInfosInSystemAsync();
        
        /// <summary>
        /// Checks if the specified server has cameras or not
        /// </summary>
        /// <param name="ct">Cancelation token</param>
        /// <returns>Has cameras</returns>
        Task<bool> HasCamerasAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Changes the name of single camera.
        /// </summary>
        /// <param name="cameraDto">Camera info to update</param>
        /// <returns>Results for cameras that could not be updated properly</returns>
        Task<ChangeCameraNameResultDto> ChangeCameraNameAsync(ChangeCameraNameDto cameraDto);

        /// <summary>
        /// Changes the description of single camera.
        /// </summary>
        Task<ChangeCameraDescriptionResultDto> ChangeCameraDescriptionAsync(ChangeCameraDescriptionDto cameraDto, CancellationToken ct);

        /// <summary>
        /// Return a list of cameras with no access
        /// </summary>
        /// <param name="serverId">ServerId</param>
        /// <returns>List of cameras with no access.</returns>
        Task<IEnumerable<int>> GetExistingCamerasWithNoAccessAsync(ServerIdDto serverId);
        /// <summary>
        /// Same as GetExistingCamerasWithNoAccessAsync, for all servers.
        /// </summary>
        Task<IEnumerable<int>> GetExistingCamerasWithNoAccessInSystemAsync();

        /// <summary>
        /// The forms the client's camera caches call: on the server the call is sent to, with names in the given
        /// language, for given cameras, and cancellable.
        /// </summary>
        Task<IEnumerable<CameraDto>> GetAllCameraInfosAsync();

        Task<IEnumerable<CameraDto>> GetAllCameraInfosAsync(ServerIdDto serverId, string language);

        Task<IEnumerable<CameraDto>> GetAllCameraInfosInSystemAsync(string language);

        Task<IEnumerable<CameraDto>> GetCameraInfosAsync(IEnumerable<IdDto> cameraIds, string language);

        Task<IEnumerable<int>> GetExistingCamerasWithNoAccessAsync();

        Task<IEnumerable<int>> GetExistingCamerasWithNoAccessAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Retrives the VideoViews connected to the camera with the specified id
        /// </summary>
        Task<IReadOnlyList<VideoViewDto>> GetVideoViewsAsync(IdDto idDto);
    }
}
