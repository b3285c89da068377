using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.AssignIp
{
    /// <summary>Device network settings dto class</summary>
    [DataContract]
    public class DeviceNetworkSettingsDto : Dto
    {
        /// <summary>
        /// The address of the device
        /// </summary>
        [DataMember]
        public string Address { get; private set; }

        /// <summary>
        /// The port of the device 
        /// </summary>
        [DataMember]
        public int Port { get; private set; }

        /// <summary>
        /// The mac address of the device
        /// </summary>
        [DataMember]
        public string MacAddress { get; private set; }

        /// <summary>
        /// The root username of the device
        /// </summary>
        [DataMember]
        public string UserName { get; private set; }

        /// <summary>
        /// The root password of the device
        /// </summary>
        [DataMember]
        public string Password { get; private set; }

        /// <summary>
        /// Use dhcp property of the device
        /// </summary>
        [DataMember]
        public bool UseDhcp { get; private set; }


        /// <summary>
        /// The static ip settings to use on the device.
        /// </summary>
        [DataMember]
        public IPPropertiesDto StaticIPSettings { get; private set; }

        public DeviceNetworkSettingsDto(Guid serverId, string address, int port, string macAddress, string userName, string password, bool useDhcp, IPPropertiesDto staticIPSettings)
            : base(serverId)
        {
            // Root credentials travel with the address so the server can reconfigure the device.
            // StaticIPSettings is stored regardless of UseDhcp.
            Address = address;
            Port = port;
            MacAddress = macAddress;
            UserName = userName;
            Password = password;
            UseDhcp = useDhcp;
            StaticIPSettings = staticIPSettings;
        }
    }
}
