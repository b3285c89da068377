/*
 * Storage identity record that adds a device identifier to the server id and display name held by
 * its base model.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;

namespace Client.Configuration.Storage.Management.StorageIdentity.Data;

public class AcrIdentityModel(
    ServerId serverId,
    string displayName,
    IdDto deviceId)
    : StorageIdentityModel(serverId, displayName)
{
    public IdDto DeviceId { get; } = deviceId;
}
