/*
 * Declares the calls that list drives and manage a server's recording disks. Drives are listed per
 * server or, through GetDrivesInSystemAsync, with no server at all. Recording disks are added and
 * updated as sequences but removed one at a time by int id.
 */
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Video.Recording
{
    [ServiceContract]
    public interface IRecordingDiskFacade
    {
        Task<IEnumerable<DriveInfoDataDto>> GetDrivesAsync(ServerIdDto serverId);
        Task<IEnumerable<DriveInfoDataDto>> GetDrivesInSystemAsync();
        /// <summary>
        /// Reads a network disk with the given credentials; CancelConnectionAsync takes the same
        /// server and rootDirectory to cancel that connection.
        /// </summary>
        Task<DiskInfoDto> GetNetworkDiskInfoAsync(ServerIdDto serverId, string rootDirectory, string userName, string password, CancellationToken ct);
        Task<IEnumerable<DriveInfoDataDto>> ValidateWriteAccessAsync(ServerIdDto serverId, IEnumerable<DriveInfoDataDto> driveInfos);
        Task UpdateRecordingDisksAsync(ServerIdDto serverId, IEnumerable<RecordingDiskDto> recordingDisks, CancellationToken ct);
        Task AddRecordingDisksAsync(ServerIdDto serverId, IEnumerable<RecordingDiskDto> recordingDisks, CancellationToken ct);
        Task RemoveRecordingDisksAsync(ServerIdDto serverId, int recordingDiskId, CancellationToken ct);
        Task<List<RecordingDiskDto>> GetLocalDisksAsync(ServerIdDto serverId, CancellationToken ct);
        Task<List<RecordingDiskDto>> GetRecordingDisksAsync(ServerIdDto serverId, CancellationToken ct);
        Task CancelConnectionAsync(ServerIdDto serverId, string rootDirectory, CancellationToken ct);
    }
}
