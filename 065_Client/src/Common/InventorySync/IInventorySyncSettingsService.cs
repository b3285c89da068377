/*
 * Declares per-server reading and writing of the inventory sync enabled flag, both taking a
 * cancellation token.
 */
using Telvonex.ClientCommunication.Servers;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Common.InventorySync
{
    public interface IInventorySyncSettingsService
    {
        Task<InventorySyncSettings> GetIsEnabledAsync(ServerId serverId, CancellationToken ct);
        Task SetIsEnabledAsync(ServerId serverId, bool enableInventorySync, CancellationToken ct);
    }
}
