using System;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Acap
{
    /// <summary>
    /// Describes the Acap capability of a device.
    /// </summary>
    [DataContract]
    public class AcapCapabilityItem : Dto
    {
        /// <summary>
        /// This shorthand stamps the item with ServerGuid from the Dto base.
        /// </summary>
        public AcapCapabilityItem(int deviceId, bool canRunApp)
            : this(ServerGuid, deviceId, canRunApp)
        {
        }

        /// <summary>
        /// Use this overload when the item belongs to a server other than the one given by
        /// ServerGuid.
        /// </summary>
        public AcapCapabilityItem(Guid serverId, int deviceId, bool canRunApp)
            : base(serverId)
        {
            DeviceId = deviceId;
            CanRunApp = canRunApp;
        }

        /// <summary>
        /// Needed for Unit Tests. Don't remove!
        /// </summary>
        private AcapCapabilityItem()
        {
        }

        /// <summary>
        /// Device Id.
        /// </summary>
        [DataMember]
        public int DeviceId { get; private set; }

        /// <summary>
        /// <see langword="True"/> if the device can run the Acap application.
        /// </summary>
        [DataMember]
        public bool CanRunApp { get; private set; }
    }
}
