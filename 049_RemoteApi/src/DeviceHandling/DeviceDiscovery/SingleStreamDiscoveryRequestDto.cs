using System.Runtime.Serialization;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// One stream address (e.g. an RTSP URI's host and port) to look for a video stream on, with the credentials to try.
    /// </summary>
    [DataContract]
    public class SingleStreamDiscoveryRequestDto
    {
        public SingleStreamDiscoveryRequestDto(ServerIdDto serverId, string address, int port, string username, string password)
        {
            ServerId = serverId;
            Address = address;
            Port = port;
            Username = username;
            Password = password;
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
    }
}
