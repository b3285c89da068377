namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// A device whose certificate (for HTTPS) is asked for, with how the server reaches it.
    /// </summary>
    [DataContract]
    public class CertificateManagementRequestDto
    {
        public CertificateManagementRequestDto(IdDto deviceId, DeviceConnection deviceConnection)
        {
            DeviceId = deviceId;
            DeviceConnection = deviceConnection;
        }

        [DataMember]
        public IdDto DeviceId { get; private set; }

        [DataMember]
        public DeviceConnection DeviceConnection { get; private set; }
    }
}
