namespace WindowsClientApi.DeviceHandling.Devices
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// How the server reaches a device: its addresses, which of them is used (<see cref="CommunicationMode"/>),
    /// protocol, ports and authentication.
    /// </summary>
    [DataContract]
    public class DeviceConnection : ICloneable
    {
        [DataMember]
        private bool isO3c;

        [DataMember]
        public CommunicationMode CommunicationMode { get; set; }

        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public string Hostname { get; set; }

        [DataMember]
        public string CustomAddress { get; set; }

        [DataMember]
        public DeviceProtocol Protocol { get; set; }

        /// <summary>
        /// -1 when the device has no HTTP port.
        /// </summary>
        [DataMember]
        public int HttpPort { get; set; }

        [DataMember]
        public int HttpsPort { get; set; }

        [DataMember]
        public DeviceAuthentication Authentication { get; set; }

        [DataMember]
        public SecurityMode SecurityMode { get; set; }

        /// <summary>
        /// The address the server uses, as chosen by <see cref="CommunicationMode"/>.
        /// </summary>
        public string MainAddress
        {
            get
            {
                switch (CommunicationMode)
                {
                    case CommunicationMode.Hostname:
                        return Hostname;
                    case CommunicationMode.CustomAddress:
                        return CustomAddress;
                    default:
                        return IpAddress;
                }
            }
        }

        /// <summary>
        /// The port of <see cref="Protocol"/>.
        /// </summary>
        public int MainPort => Protocol == DeviceProtocol.Https ? HttpsPort : HttpPort;

        /// <summary>
        /// Whether the device is reached through a one-click cloud connection rather than directly.
        /// </summary>
        public bool IsO3c()
        {
            return isO3c;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public override string ToString()
        {
            return $"{Protocol}://{MainAddress}:{MainPort}";
        }
    }
}
