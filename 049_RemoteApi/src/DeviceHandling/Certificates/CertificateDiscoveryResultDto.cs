namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The certificate a discovered device uses (for HTTPS), or a failure to read it.
    /// </summary>
    [DataContract]
    public class CertificateDiscoveryResultDto
    {
        [DataMember]
        public string DiscoveryId { get; set; }

        [DataMember]
        public bool IsSuccess { get; set; }

        [DataMember]
        public DeviceCertificateDto DeviceCertificateDto { get; set; }
    }
}
