using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// No member carries OperationContract, so nothing here is exposed over WCF as written.
    /// </summary>
    [ServiceContract]
    public interface ICameraRecordingStorageFacade
    {
        /// <summary>
        /// Returns storage info per camera on the given server.
        /// </summary>
        Task<IEnumerable<CameraRecordingStorageInfoDto>> GetCameraRecordingsStorageAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Queries by camera ids rather than by server.
        /// </summary>
        Task<IReadOnlyList<CameraRecordingStorageDto>> GetCameraRecordingStoragesAsync(IEnumerable<IdDto> cameraIds, CancellationToken ct);
        Task<IList<CameraRecordingStorageDto>> GetAllCameraRecordingStoragesAsync(ServerIdDto serverId, CancellationToken ct);

        Task UpdateCameraRecordingStoragesAsync(ServerIdDto serverId, IEnumerable<CameraRecordingStorageDto> cameraRecordingStorages, CancellationToken ct);

        Task<FailoverStorageResultDto> GetFailoverStorageResultsAsync(IEnumerable<IdDto> cameraIds, CancellationToken ct);

        /// <summary>
        /// Posts one aggregate per camera to results as the server collects them.
        /// </summary>
        Task GetCameraStorageAggregatesAsync(IEnumerable<IdDto> cameraIds, Telvonex.Core.IResults<CameraRecordingStorageAggregateDto> results, CancellationToken ct);

        Task<IReadOnlyList<EdgeStorageResultDto>> GetEdgeStorageResultsAsync(IEnumerable<IdDto> cameraIds, CancellationToken ct);

        /// <summary>
        /// True when the camera's recordings are kept by ACR (no recording sequences to bookmark).
        /// </summary>
        Task<bool> IsUsingAcrAsync(IdDto cameraId, CancellationToken ct);

        /// <summary>
        /// Null when the camera records to no Telvonex recorder.
        /// </summary>
        Task<WindowsClientApi.Services.StorageManagement.StorageIdDto> TryGetTelvonexRecorderAsync(WindowsClientApi.Video.Cameras.CameraIdDto cameraId, CancellationToken ct);

        Task<UpdateCameraRecordingStorageResultDto> UpdateCameraRecordingStoragesAsync(ServerIdDto serverId, IReadOnlyList<UpdatedCameraRecordingStorageDto> cameraRecordingStorages, CancellationToken ct);
    
        /// <summary>
        /// True when every given camera records to a Telvonex recorder.
        /// </summary>
        Task<bool> AreAllCamerasRecordingToTelvonexRecorderAsync(IEnumerable<WindowsClientApi.Video.Cameras.CameraIdDto> cameraIds);
    }
}
