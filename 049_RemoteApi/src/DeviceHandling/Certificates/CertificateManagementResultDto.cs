namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The certificate a device uses (for HTTPS), or a failure to read it.
    /// </summary>
    [DataContract]
    public class CertificateManagementResultDto : Dto
    {
        [DataMember]
        public IdDto DeviceId { get; set; }

        [DataMember]
        public bool IsSuccess { get; set; }

        [DataMember]
        public DeviceCertificateDto DeviceCertificateDto { get; set; }
    }
}
