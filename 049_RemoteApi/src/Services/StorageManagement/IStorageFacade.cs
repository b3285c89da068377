using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;
using WindowsClientApi.Video.Recording;

namespace WindowsClientApi.Services.StorageManagement
{
    /// <summary>
    /// The recording storages of a server: local disks, network shares and recorders; adding, changing and removing
    /// them, and the body worn storage.
    /// </summary>
    [ServiceContract]
    public interface IStorageFacade
    {
        /// <summary>
        /// The recording storages of a server; a recorder's storage names its device among <paramref name="auxDevices"/>.
        /// </summary>
        Task<IReadOnlyList<StorageDto>> GetRecordingStoragesAsync(ServerIdDto serverId, IReadOnlyList<AuxDeviceDto> auxDevices, CancellationToken ct);

        /// <summary>
        /// The storage of each identity, added to the server first where it has none yet.
        /// </summary>
        Task<IReadOnlyList<(StorageIdentityDto, StorageDto)>> GetOrCreateRecordingStoragesAsync(ServerIdDto serverId, IList<StorageIdentityDto> storageIdentities, CancellationToken ct);

        Task<IReadOnlyList<StorageIdentityDto>> GetAllAccessibleStoragesAsync(ServerIdDto serverId, CancellationToken ct);

        Task<StorageIdentityDto> GetBodyWornStorageAsync(ServerIdDto serverId, CancellationToken ct);

        Task UpdateBodyWornStorageAsync(StorageIdentityDto storageIdentity, CancellationToken ct);

        Task AddLocalDiskAsync(LocalDiskIdentityDto localDisk, CancellationToken ct);

        Task AddNasAsync(NasIdentityDto nas, string userName, string password);

        Task UpdateStoragesAsync(StorageRecordDto storage, string recordingDirectory, int maxUsePercent, CancellationToken ct);

        Task DeleteStorageAsync(StorageRecordDto storage, CancellationToken ct);

        Task<bool> HasFilesAsync(StorageIdDto storageId, CancellationToken ct);

        Task<bool> HasCamerasAsync(StorageIdDto storageId, CancellationToken ct);

        /// <summary>
        /// Connects the server to the network share of a storage again, with other credentials.
        /// </summary>
        Task ConnectNasAsync(StorageRecordDto storage, string rootPath, string userName, string password);

        /// <summary>
        /// The credentials the server keeps for a network share; both null when it connects without.
        /// </summary>
        Task<NasCredentialsDto> GetNasCredentialsAsync(StorageIdDto storageId, CancellationToken ct);

        Task<DiskInfoDto> GetNetworkDiskInfoAsync(ServerIdDto serverId, string rootPath, string userName, string password, CancellationToken ct);

        /// <summary>
        /// Drops the server's connection to a network share.
        /// </summary>
        Task CancelNasConnectionAsync(ServerIdDto serverId, string rootPath);

        Task<bool> IsTelvonexRecorderAvailableAsync(StorageIdDto storageId);

        /// <summary>
        /// The storages of those devices that are recorders.
        /// </summary>
        Task<IReadOnlyList<StorageRecordDto>> GetTelvonexRecorderStorageRecordsAsync(IList<IdDto> deviceIds);

        Task<IReadOnlyList<StorageRecordDto>> GetTelvonexRecorderStorageEntitiesAsync(IList<IdDto> deviceIds);
    }
}
