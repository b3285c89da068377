/*
 * Lists storage models for a server and checks whether a recorder is available for a given storage
 * id.
 */
namespace Client.Configuration.Storage.Management;

using Client.Configuration.Storage.Management.Data;
using WindowsClientApi.Services.StorageManagement;
using Telvonex.ClientCommunication.Servers;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;

public interface IStorageInformationService
{
    /// <summary>
    /// Takes one server, not a list.
    /// </summary>
    Task<IReadOnlyList<StorageModel>> GetStoragesAsync(ServerId serverIds, CancellationToken ct);
    Task<bool> IsTelvonexRecorderAvailableAsync(StorageIdDto storageIdDto);
}
