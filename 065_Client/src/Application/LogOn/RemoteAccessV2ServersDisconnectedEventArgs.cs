/*
 * Event data carrying a sequence of inventory ids, stored as given and replaceable through the
 * public setter.
 */
namespace Client.Application.LogOn
{
    using Telvonex.ClientCommunication.Servers;
    using System;
    using System.Collections.Generic;

    public class RemoteAccessV2ServersDisconnectedEventArgs : EventArgs
    {
        public RemoteAccessV2ServersDisconnectedEventArgs(IEnumerable<InventoryId> inventoryIds)
        {
            this.InventoryIds = inventoryIds;
        }

        public IEnumerable<InventoryId> InventoryIds { get; set; }
    }
}
