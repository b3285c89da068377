namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The certificate authority's certificate: public, and with the private key protected by the passphrase.
    /// </summary>
    [DataContract]
    public class CACertificateExportDto
    {
        [DataMember]
        public byte[] PublicCertificate { get; set; }

        [DataMember]
        public byte[] PrivateCertificate { get; set; }

        [DataMember]
        public string PrivatePassphrase { get; set; }
    }
}
