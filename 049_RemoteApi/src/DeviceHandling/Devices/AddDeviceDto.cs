/*
 * Describes a device to add by address: the address, port, interface id, API mode, MAC address and
 * required security mode, with the server id handed to the Dto base constructor. All values are
 * fixed at construction.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Devices
{
    [DataContract]
    public class AddDeviceDto : Dto
    {
        /// <summary>
        /// Arguments are stored as given with no validation, and none of the assignments depends on
        /// another.
        /// </summary>
        public AddDeviceDto(Guid serverId, string address, int port, string interfaceId, ApiModeDto apiMode, string macAddress, RequiredSecurityMode requiredSecurityMode) : base(serverId)
        {
            ApiMode = apiMode;
            MacAddress = macAddress;
            RequiredSecurityMode = requiredSecurityMode;
            Address = address;
            Port = port;
            InterfaceId = interfaceId;
        }

        [DataMember]
        public string Address { get; private set; }

        [DataMember]
        public int Port { get; private set; }

        [DataMember]
        public ApiModeDto ApiMode { get; private set; }

        [DataMember]
        public string MacAddress { get; private set; }

        [DataMember]
        public RequiredSecurityMode RequiredSecurityMode { get; private set; }

        [DataMember]
        public string InterfaceId { get; private set; }
    }
}
