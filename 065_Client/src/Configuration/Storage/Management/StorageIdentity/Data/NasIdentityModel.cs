/*
 * Identity of a NAS storage: the inherited server id and display name plus the NAS root path.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Storage.Management.StorageIdentity.Data;

public class NasIdentityModel : StorageIdentityModel
{
    public NasIdentityModel(ServerId serverId, string displayName, string rootPath) : base(serverId, displayName)
    {
        RootPath = rootPath;
    }

    public string RootPath { get; }
}
