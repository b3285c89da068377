namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A certificate authority in the server's store: its chain (encoded certificates), its thumbprint and what
    /// the server uses it for.
    /// </summary>
    [DataContract]
    public class InstalledCertificateAuthorityDto
    {
        [DataMember]
        public byte[] Chain { get; set; }

        [DataMember]
        public string Thumbprint { get; set; }

        [DataMember]
        public bool IsHttpsDefaultSigning { get; set; }

        [DataMember]
        public bool IsDot1XDefaultSigning { get; set; }

        [DataMember]
        public bool IsDot1XVerification { get; set; }
    }
}
