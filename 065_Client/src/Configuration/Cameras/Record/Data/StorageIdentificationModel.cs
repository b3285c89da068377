/*
 * Abstract base for the storage identity models: subclasses pass the server id and display name
 * through the protected constructor, and both stay read-only afterwards.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Cameras.Record.Data
{
    public abstract class StorageIdentificationModel
    {
        protected StorageIdentificationModel(ServerId serverId, string displayName)
        {
            DisplayName = displayName;
            ServerId = serverId;
        }

        public ServerId ServerId { get; }
        public string DisplayName { get; }
    }
}
