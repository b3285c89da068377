using System.Runtime.Serialization;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// One address to look for a device on (parsed host and port, the credentials to try, and whether it is a cloud (O3C) device).
    /// </summary>
    [DataContract]
    public class SingleDeviceDiscoveryRequestDto
    {
        public SingleDeviceDiscoveryRequestDto(ServerIdDto serverId, string address, int port, string username, string password, bool isO3CDevice = false)
        {
            ServerId = serverId;
            Address = address;
            Port = port;
            Username = username;
            Password = password;
            IsO3CDevice = isO3CDevice;
        }

        [DataMember]
        public ServerIdDto ServerId { get; private set; }

        [DataMember]
        public string Address { get; private set; }

        [DataMember]
        public int Port { get; private set; }

        [DataMember]
        public string Username { get; private set; }

        [DataMember]
        public string Password { get; private set; }

        [DataMember]
        public bool IsO3CDevice { get; private set; }
    }
}
