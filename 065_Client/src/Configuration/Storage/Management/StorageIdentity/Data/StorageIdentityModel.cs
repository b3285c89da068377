/*
 * Read-only base for storage identities, holding the owning server id and the display name that
 * subclasses pass in once.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Storage.Management.StorageIdentity.Data
{
    public abstract class StorageIdentityModel
    {
        protected StorageIdentityModel(ServerId serverId, string displayName)
        {
            DisplayName = displayName;
            ServerId = serverId;
        }

        public ServerId ServerId { get; }
        public string DisplayName { get; }
    }
}
