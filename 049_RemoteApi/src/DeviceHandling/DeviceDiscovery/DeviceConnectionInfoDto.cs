/*
 * Carries a device's network address and port for the server given by serverId. The address is
 * stored as a string and the port as an int, with no checks on either.
 */
#region Import Directives
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
#endregion

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    [DataContract]
    public class DeviceConnectionInfoDto : Dto
    {
        public DeviceConnectionInfoDto(Guid serverId, string address, int port) : base(serverId)
        {
            Address = address;
            Port = port;
        }

        [DataMember]
        public string Address { get; private set; }

        [DataMember]
        public int Port { get; private set; }
    }
}
