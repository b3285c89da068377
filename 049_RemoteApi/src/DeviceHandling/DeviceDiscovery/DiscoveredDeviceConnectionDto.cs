using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// How to reach a discovered device and sign in to it.
    /// </summary>
    [DataContract]
    public class DiscoveredDeviceConnectionDto : Dto
    {
        public DiscoveredDeviceConnectionDto(Guid serverId, Guid deviceIdentifier, DeviceConnection deviceConnection, DeviceCredentialsDto credentials,
            ApiModeDto apiMode, string macAddress, bool allowOtherSecurityMode)
            : base(serverId)
        {
            DeviceIdentifier = deviceIdentifier;
            DeviceConnection = deviceConnection;
            Credentials = credentials;
            ApiMode = apiMode;
            MacAddress = macAddress;
            AllowOtherSecurityMode = allowOtherSecurityMode;
        }

        [DataMember]
        public Guid DeviceIdentifier { get; private set; }

        [DataMember]
        public DeviceConnection DeviceConnection { get; private set; }

        [DataMember]
        public DeviceCredentialsDto Credentials { get; private set; }

        [DataMember]
        public ApiModeDto ApiMode { get; private set; }

        [DataMember]
        public string MacAddress { get; private set; }

        /// <summary>
        /// Whether the server may reach the device with another security mode than the one in DeviceConnection.
        /// </summary>
        [DataMember]
        public bool AllowOtherSecurityMode { get; private set; }
    }
}
