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
    }
}
