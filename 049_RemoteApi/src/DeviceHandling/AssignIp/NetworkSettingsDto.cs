using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.AssignIp
{
    /// <summary>
    /// Contains information about the IP settings on the device.
    /// </summary>
    [DataContract]
    public class NetworkSettingsDto : Dto
    {
        /// <summary>
        /// The static settings and the DHCP flag stay writable after construction, while
        /// EthernetIPSettings reports the currently assigned settings and is set only here or by
        /// deserialization.
        /// </summary>
        public NetworkSettingsDto(IPPropertiesDto staticIPSettings, bool useDhcp, IPPropertiesDto ethernetIPSettings)
        {
            StaticIPSettings = staticIPSettings;
            UseDhcp = useDhcp;
            EthernetIPSettings = ethernetIPSettings;
        }

        /// <summary>
        /// Gets or sets static IP settings.
        /// </summary>
        [DataMember]
        public IPPropertiesDto StaticIPSettings { get; set; }

        /// <summary>
        /// Gets or sets whether to use DHCP when IP address, Subnet Mask, and Default Router are missing.
        /// </summary>
        [DataMember]
        public bool UseDhcp { get; set; }

        /// <summary>
        /// Gets currently assigned IP settings.
        /// </summary>
        [DataMember]
        public IPPropertiesDto EthernetIPSettings { get; private set; }
    }
}
