namespace WindowsClientApi.Services.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The issued certificate (PFX protected by the requested password), or null when issuing failed.
    /// </summary>
    [DataContract]
    public class IssueCertificateResultDto
    {
        public IssueCertificateResultDto(byte[] issuedCertificateBytes)
        {
            IssuedCertificateBytes = issuedCertificateBytes;
        }

        [DataMember]
        public byte[] IssuedCertificateBytes { get; private set; }
    }
}
