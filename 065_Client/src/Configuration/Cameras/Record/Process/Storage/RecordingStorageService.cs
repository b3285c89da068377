using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Discovery;
using Client.Configuration.Storage.Management;
using Client.Configuration.Storage.Management.Data;
using Client.Properties;
using WindowsClientApi.Services.StorageManagement;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.Process.Storage;

/// <summary>
/// The recording storages of a server through the storage facade. The storage a camera should record to is the
/// one chosen as default storage in the camera configuration defaults (by its display name); when that is
/// "Automatic" or no longer reachable, it is the default recording storage: the local disk or network share
/// whose recording storage has the most free space, else the first local disk the server reaches.
/// </summary>
internal class RecordingStorageService : IRecordingStorageService
{
    private readonly IStorageFacade storageFacade;
    private readonly IStorageInformationService storageInformationService;
    private readonly IDefaultCameraConfigurationUserSettings userSettings;

    /// <summary>
    /// The storages last read per server; a refresh reads them again.
    /// </summary>
    private readonly ConcurrentDictionary<ServerId, IReadOnlyList<StorageModel>> storages = new();

    public RecordingStorageService(IStorageFacade storageFacade, IStorageInformationService storageInformationService,
        IDefaultCameraConfigurationUserSettings userSettings)
    {
        this.storageFacade = storageFacade;
        this.storageInformationService = storageInformationService;
        this.userSettings = userSettings;
    }

    public async Task<IReadOnlyList<StorageModel>> GetRecordingStoragesAsync(ServerId serverId, CancellationToken ct, bool refresh)
    {
        if (!refresh && storages.TryGetValue(serverId, out var known))
        {
            return known;
        }

        var serverStorages = await storageInformationService.GetStoragesAsync(serverId, ct);
        storages[serverId] = serverStorages;
        return serverStorages;
    }

    public async Task<IReadOnlyList<StorageIdentificationModel>> GetAllAccessibleStoragesAsync(ServerId serverId, CancellationToken ct)
    {
        var identities = await storageFacade.GetAllAccessibleStoragesAsync(serverId, ct);

        // Only local disks and network shares can be added as recording storages.
        var models = new List<StorageIdentificationModel>();
        foreach (var identity in identities)
        {
            switch (identity)
            {
                case LocalDiskIdentityDto localDisk:
                    models.Add(new LocalDiskIdentificationModel(localDisk.ServerId, localDisk.DisplayName, localDisk.RootPath));
                    break;
                case NasIdentityDto nas:
                    models.Add(new NasIdentificationModel(nas.ServerId, nas.DisplayName, nas.RootPath));
                    break;
            }
        }

        return models;
    }

    public Task AddLocalDiskAsync(LocalDiskIdentificationModel localDisk, CancellationToken ct)
    {
        return storageFacade.AddLocalDiskAsync(new LocalDiskIdentityDto(localDisk.ServerId, localDisk.DisplayName, localDisk.RootPath), ct);
    }

    public Task AddNasAsync(NasIdentificationModel nas, string userName, string password, CancellationToken ct)
    {
        return storageFacade.AddNasAsync(new NasIdentityDto(nas.ServerId, nas.DisplayName, nas.RootPath), userName, password);
    }

    public Task<DiskInfoDto> GetNetworkDiskInfoAsync(ServerId serverId, string networkPath, string userName, string password, CancellationToken ct)
    {
        return storageFacade.GetNetworkDiskInfoAsync(serverId, networkPath, userName, password, ct);
    }

    public Task CancelNasConnectionAsync(ServerId serverId, string networkPath, CancellationToken ct)
    {
        return storageFacade.CancelNasConnectionAsync(serverId, networkPath);
    }

    public async Task<IReadOnlyDictionary<int, StorageIdentityDto>> GetPreferredRecordingStorageAsync(ServerId serverId, IReadOnlyList<int> cameraIds, CancellationToken ct)
    {
        var storage = await GetPreferredStorageAsync(serverId, ct);
        return ForEach(cameraIds, storage);
    }

    public async Task<IReadOnlyDictionary<Guid, StorageIdentityDto>> GetPreferredRecordingStorageAsync(ServerId serverId, IReadOnlyList<Guid> deviceIdentifiers, CancellationToken ct)
    {
        var storage = await GetPreferredStorageAsync(serverId, ct);
        return ForEach(deviceIdentifiers, storage);
    }

    public async Task<IReadOnlyDictionary<Guid, StorageIdentityDto>> GetDefaultRecordingStorageAsync(ServerId serverId, IReadOnlyList<Guid> deviceIdentifiers, CancellationToken ct)
    {
        var identities = await storageFacade.GetAllAccessibleStoragesAsync(serverId, ct);
        var storage = await GetDefaultStorageAsync(serverId, identities, ct);
        return ForEach(deviceIdentifiers, storage);
    }

    private async Task<StorageIdentityDto> GetPreferredStorageAsync(ServerId serverId, CancellationToken ct)
    {
        var identities = await storageFacade.GetAllAccessibleStoragesAsync(serverId, ct);
        var chosenName = userSettings.Storage;
        if (!string.IsNullOrEmpty(chosenName) && chosenName != Resources.Automatic)
        {
            var chosen = identities.FirstOrDefault(identity => identity.DisplayName == chosenName);
            if (chosen != null)
            {
                return chosen;
            }
        }

        return await GetDefaultStorageAsync(serverId, identities, ct);
    }

    private async Task<StorageIdentityDto> GetDefaultStorageAsync(ServerId serverId, IReadOnlyList<StorageIdentityDto> identities, CancellationToken ct)
    {
        var serverStorages = await GetRecordingStoragesAsync(serverId, ct, true);

        var byFreeSpace = identities
            .Select(identity => (identity, storage: serverStorages.FirstOrDefault(storage => IsSamePath(storage.RootDirectory, RootPathOf(identity)))))
            .Where(pair => pair.storage != null && RootPathOf(pair.identity) != null)
            .OrderByDescending(pair => pair.storage.Free)
            .Select(pair => pair.identity)
            .FirstOrDefault();

        return byFreeSpace ?? identities.OfType<LocalDiskIdentityDto>().FirstOrDefault();
    }

    private static string RootPathOf(StorageIdentityDto identity)
    {
        return identity switch
        {
            LocalDiskIdentityDto localDisk => localDisk.RootPath,
            NasIdentityDto nas => nas.RootPath,
            _ => null
        };
    }

    private static bool IsSamePath(string path, string otherPath)
    {
        return path != null && otherPath != null &&
               string.Equals(path.TrimEnd('\\'), otherPath.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// No storage gives an empty map, which the callers report as no storage to record to.
    /// </summary>
    private static IReadOnlyDictionary<TKey, StorageIdentityDto> ForEach<TKey>(IEnumerable<TKey> keys, StorageIdentityDto storage)
    {
        return storage == null
            ? new Dictionary<TKey, StorageIdentityDto>()
            : keys.Distinct().ToDictionary(key => key, _ => storage);
    }
}
