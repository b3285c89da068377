namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// A discovered (not yet added) device whose certificate (for HTTPS) is asked for, with how the server reaches it.
    /// </summary>
    [DataContract]
    public class CertificateDiscoveryRequestDto
    {
        public CertificateDiscoveryRequestDto(ServerIdDto serverId, string discoveryId, DeviceConnection deviceConnection)
        {
            ServerId = serverId;
            DiscoveryId = discoveryId;
            DeviceConnection = deviceConnection;
        }

        [DataMember]
        public ServerIdDto ServerId { get; private set; }

        [DataMember]
        public string DiscoveryId { get; private set; }

        [DataMember]
        public DeviceConnection DeviceConnection { get; private set; }
    }
}
