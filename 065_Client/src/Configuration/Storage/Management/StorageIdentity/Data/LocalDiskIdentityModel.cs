/*
 * Identity of a local-disk storage: the inherited server id and display name plus the disk's root
 * path.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Storage.Management.StorageIdentity.Data;

public class LocalDiskIdentityModel : StorageIdentityModel
{
    public LocalDiskIdentityModel(ServerId serverId, string displayName, string rootPath) : base(serverId, displayName)
    {
        RootPath = rootPath;
    }

    public string RootPath { get; }
}
