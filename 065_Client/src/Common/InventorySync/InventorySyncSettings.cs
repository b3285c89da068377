/*
 * Immutable pair of a server identifier and whether inventory sync is enabled for it, fixed by the
 * constructor.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.InventorySync
{
    public class InventorySyncSettings
    {
        public InventorySyncSettings(ServerId serverId, bool inventorySyncEnabled)
        {
            ServerId = serverId;
            IsEnabled = inventorySyncEnabled;
        }

        public ServerId ServerId { get; }

        public bool IsEnabled { get; }
    }
}
