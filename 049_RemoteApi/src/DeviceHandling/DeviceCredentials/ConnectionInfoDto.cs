using System;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.DeviceCredentials
{
    /// <summary>
    /// Contains the minimum needed information to connect to a device.
    /// </summary>
    [DataContract]
    public class ConnectionInfoDto : Dto
    {
        /// <summary>
        /// Carries everything needed to reach one device, with the password held as a plain string
        /// data member, so every serialized copy of this object holds the credential. The address
        /// and port are not validated here, and serverId goes to the Dto base.
        /// </summary>
        public ConnectionInfoDto(
            Guid serverId,
            Guid deviceIdentifier,
            string address,
            int port,
            Devices.ApiModeDto apiMode,
            string macAddress,
            string userName,
            string password,
            bool useDigest,
            string interfaceId
            )
            : base(serverId)
        {
            DeviceIdentifier = deviceIdentifier;
            Address = address;
            Port = port;
            ApiMode = apiMode;
            MacAddress = macAddress;
            UserName = userName;
            // UseDigest selects digest authentication for these credentials, and InterfaceId names
            // the interface on the device to talk to.
            Password = password;
            UseDigest = useDigest;
            InterfaceId = interfaceId;
        }

        /// <summary>
        /// Identifier of the device, as supplied or returned from the device discovery.
        /// </summary>
        [DataMember]
        public Guid DeviceIdentifier { get; private set; }

        /// <summary>
        /// Address of the device.
        /// </summary>
        [DataMember]
        public string Address { get; private set; }

        /// <summary>
        /// Port to use for communication with the device.
        /// </summary>
        [DataMember]
        public int Port { get; private set; }

        /// <summary>
        /// Operation mode of the Device Api.
        /// </summary>
        [DataMember]
        public Devices.ApiModeDto ApiMode { get; private set; }

        /// <summary>
        /// Mac address of the device.
        /// </summary>
        [DataMember]
        public string MacAddress { get; private set; }

        /// <summary>
        /// User name to use during communication with the device.
        /// </summary>
        [DataMember]
        public string UserName { get; private set; }

        /// <summary>
        /// Password to use during communication with the device.
        /// </summary>
        [DataMember]
        public string Password { get; private set; }

        /// <summary>
        /// <see langword="true"/> if adigest auth should be used.
        /// </summary>
        [DataMember]
        public bool UseDigest { get; private set; }

        /// <summary>
        /// Id of the interface on the device.
        /// </summary>
        [DataMember]
        public string InterfaceId { get; private set; }
    }
}
