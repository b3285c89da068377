namespace WindowsClientApi.Services.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Result of importing a certificate authority.
    /// </summary>
    [DataContract]
    public class ImportCertificateAuthorityResultDto
    {
        public ImportCertificateAuthorityResultDto(ImportCertificateStatusDto status)
        {
            Status = status;
        }

        [DataMember]
        public ImportCertificateStatusDto Status { get; private set; }
    }
}
