/*
 * Identity of a recorder-backed storage, carrying the recorder's device id alongside the inherited
 * server id and display name.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;

namespace Client.Configuration.Storage.Management.StorageIdentity.Data;

public class TelvonexRecorderIdentityModel : StorageIdentityModel
{
    public TelvonexRecorderIdentityModel(ServerId serverId, string displayName, IdDto deviceId) : base(serverId, displayName)
    {
        DeviceId = deviceId;
    }

    public IdDto DeviceId { get; }
}
