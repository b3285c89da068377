using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.AssignIp
{
    /// <summary>
    /// Device IP settings dto class
    /// </summary>
    [DataContract]
    public class DeviceIPSettingsDto : Dto
    {
        /// <summary>
        /// The id of the device.
        /// </summary>
        [DataMember]
        public int DeviceId { get; private set; }

        /// <summary>
        /// Use dhcp for this device
        /// </summary>
        [DataMember]
        public bool UseDhcp { get; private set; }

        /// <summary>
        /// The IP address chosen for this device
        /// </summary>
        [DataMember]
        public string IpAddress { get; private set; }

        /// <summary>
        /// The subnet mask chosen for this device
        /// </summary>
        [DataMember]
        public string SubnetMask { get; private set; }

        /// <summary>
        /// The default router chosen for this device
        /// </summary>
        [DataMember]
        public string DefaultRouter { get; private set; }

        public DeviceIPSettingsDto(int deviceId, bool useDhcp, string ipAddress, string subnetMask, string defaultRouter)
        {
            // When UseDhcp is true, the static address fields are still carried; this type never
            // clears them.
            DeviceId = deviceId;
            UseDhcp = useDhcp;
            IpAddress = ipAddress;
            SubnetMask = subnetMask;
            DefaultRouter = defaultRouter;
        }
    }
}
