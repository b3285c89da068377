/*
 * A storage identity for an expansion recorder: the base identity's server id and display name,
 * plus the recorder's device id.
 */
namespace Client.Configuration.Storage.Management.StorageIdentity.Data
{
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Common;

    public class ExpansionRecorderIdentityModel : StorageIdentityModel
    {
        public ExpansionRecorderIdentityModel(ServerId serverId, string displayName, IdDto deviceId)
            : base(serverId, displayName)
        {
            this.DeviceId = deviceId;
        }

        public IdDto DeviceId { get; }
    }
}
