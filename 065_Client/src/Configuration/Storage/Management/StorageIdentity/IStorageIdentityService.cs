/*
 * Lists the storages a server can access and reads or updates its body-worn storage, which is
 * nullable both when read and when updated.
 */
namespace Client.Configuration.Storage.Management.StorageIdentity;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;

public interface IStorageIdentityService
{
    Task<IReadOnlyList<StorageIdentityDto>> GetAllAccessibleStoragesAsync(ServerId serverId, CancellationToken ct);
    Task<StorageIdentityDto?> GetBodyWornStorageAsync(ServerId serverId, CancellationToken ct);
    /// <summary>
    /// Takes no server id, unlike the two reads.
    /// </summary>
    Task UpdateBodyWornStorageAsync(StorageIdentityDto? storageIdentity, CancellationToken ct);
}
