using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.ServerSettings
{
    /// <summary>
    /// Where a server keeps the body worn recordings it could not import (corrupt ones), and for how long.
    /// </summary>
    [ServiceContract]
    public interface IBodyWornCorruptRecordingSettingsFacade
    {
        /// <summary>
        /// The local disks of the server the recordings can be kept on.
        /// </summary>
        Task<IEnumerable<BodyWornCorruptRecordingDiskDto>> GetAccessibleLocalDisksAsync(ServerIdDto serverId, CancellationToken ct);

        Task<BodyWornCorruptRecordingStorageLocationDto> GetBodyWornCorruptRecordingStorageLocationAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetBodyWornCorruptRecordingStorageLocationAsync(BodyWornCorruptRecordingStorageLocationDto storageLocation, CancellationToken ct);

        Task<BodyWornCorruptRecordingRetentionTimeDto> GetBodyWornCorruptRecordingRetentionTimeAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetBodyWornCorruptRecordingRetentionTimeAsync(BodyWornCorruptRecordingRetentionTimeDto retentionTime, CancellationToken ct);
    }
}
