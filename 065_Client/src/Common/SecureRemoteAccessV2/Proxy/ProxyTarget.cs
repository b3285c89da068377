/*
 * Describes a proxy target: the organization and inventory item it belongs to, plus its API and
 * media ports. All values are fixed at construction.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.SecureRemoteAccessV2.Proxy
{
    public class ProxyTarget
    {
        public ProxyTarget(OrganizationId organizationId, InventoryId targetId, int apiPort,
            int mediaPort)
        {
            this.OrganizationId = organizationId;
            this.TargetId = targetId;
            this.ApiPort = apiPort;
            this.MediaPort = mediaPort;
        }

        public OrganizationId OrganizationId { get; }

        public InventoryId TargetId { get; }

        public int ApiPort { get; }

        public int MediaPort { get; }
    }
}
