/*
 * Identifies a storage by server and display name, like every storage model, and adds a device id
 * that is fixed at construction and read-only.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;

namespace Client.Configuration.Cameras.Record.Data
{
    public class ExpansionRecorderIdentificationModel : StorageIdentificationModel
    {
        public ExpansionRecorderIdentificationModel(ServerId serverId, string displayName, IdDto deviceId)
            : base(serverId, displayName)
        {
            DeviceId = deviceId;
        }

        public IdDto DeviceId { get; }
    }
}
