using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Storage.Management.Data;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.Process.Storage
{
    /// <summary>
    /// The recording storages of a server: the ones stored, the ones it can reach, adding a disk or a
    /// network share, and the storage a camera should record to.
    /// </summary>
    public interface IRecordingStorageService
    {
        Task<IReadOnlyList<StorageModel>> GetRecordingStoragesAsync(ServerId serverId, CancellationToken ct, bool refresh);

        Task<IReadOnlyList<StorageIdentificationModel>> GetAllAccessibleStoragesAsync(ServerId serverId, CancellationToken ct);

        Task AddLocalDiskAsync(LocalDiskIdentificationModel localDisk, CancellationToken ct);

        Task AddNasAsync(NasIdentificationModel nas, string userName, string password, CancellationToken ct);

        /// <summary>
        /// Null user name and password connect without credentials.
        /// </summary>
        Task<DiskInfoDto> GetNetworkDiskInfoAsync(ServerId serverId, string networkPath, string userName, string password, CancellationToken ct);

        Task CancelNasConnectionAsync(ServerId serverId, string networkPath, CancellationToken ct);

        /// <summary>
        /// The storage each camera (by id) should record to.
        /// </summary>
        Task<IReadOnlyDictionary<int, StorageIdentityDto>> GetPreferredRecordingStorageAsync(ServerId serverId, IReadOnlyList<int> cameraIds, CancellationToken ct);

        /// <summary>
        /// The storage each camera about to be installed (by device identifier) should record to.
        /// </summary>
        Task<IReadOnlyDictionary<Guid, StorageIdentityDto>> GetPreferredRecordingStorageAsync(ServerId serverId, IReadOnlyList<Guid> deviceIdentifiers, CancellationToken ct);

        Task<IReadOnlyDictionary<Guid, StorageIdentityDto>> GetDefaultRecordingStorageAsync(ServerId serverId, IReadOnlyList<Guid> deviceIdentifiers, CancellationToken ct);
    }
}
