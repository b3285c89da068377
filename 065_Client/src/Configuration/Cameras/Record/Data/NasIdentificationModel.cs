/*
 * Immutable storage identity for a network share: the base server and display name plus a root
 * path that is set once in the constructor.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Cameras.Record.Data
{
    public class NasIdentificationModel : StorageIdentificationModel
    {
        public NasIdentificationModel(ServerId serverId, string displayName, string rootPath)
            : base(serverId, displayName)
        {
            RootPath = rootPath;
        }

        public string RootPath { get; }
    }
}
