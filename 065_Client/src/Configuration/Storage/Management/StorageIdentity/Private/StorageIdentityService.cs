/*
 * Passes storage identity requests for a server straight to the storage facade. It lists every
 * storage the server can reach, reads the body-worn storage, and replaces it. No conversion,
 * caching or error handling is added, so facade exceptions and cancellations reach callers
 * unchanged.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.StorageManagement;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;

namespace Client.Configuration.Storage.Management.StorageIdentity.Private;

internal class StorageIdentityService : IStorageIdentityService
{
    private readonly IStorageFacade storageFacade;

    public StorageIdentityService(IStorageFacade storageFacade)
    {
        this.storageFacade = storageFacade;
    }

    public async Task<IReadOnlyList<StorageIdentityDto>> GetAllAccessibleStoragesAsync(ServerId serverId, CancellationToken ct)
    {
        return await storageFacade.GetAllAccessibleStoragesAsync(serverId, ct);
    }

    public async Task<StorageIdentityDto> GetBodyWornStorageAsync(ServerId serverId, CancellationToken ct)
    {
        return await storageFacade.GetBodyWornStorageAsync(serverId, ct);
    }

    public async Task UpdateBodyWornStorageAsync(StorageIdentityDto storageIdentity, CancellationToken ct)
    {
        await storageFacade.UpdateBodyWornStorageAsync(storageIdentity, ct);
    }
}
