/*
 * Immutable storage identity for a local disk: the server and display name from the base class
 * plus a root path fixed at construction.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Cameras.Record.Data
{
    public class LocalDiskIdentificationModel : StorageIdentificationModel
    {
        public LocalDiskIdentificationModel(ServerId serverId, string displayName, string rootPath)
            : base(serverId, displayName)
        {
            RootPath = rootPath;
        }

        public string RootPath { get; }
    }
}
