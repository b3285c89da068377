namespace WindowsClientApi.Services.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Result of generating a certificate authority.
    /// </summary>
    [DataContract]
    public class GenerateCertificateResultDto
    {
        public GenerateCertificateResultDto(GenerateCertificateStatusDto generateCertificateStatusDto)
        {
            GenerateCertificateStatusDto = generateCertificateStatusDto;
        }

        [DataMember]
        public GenerateCertificateStatusDto GenerateCertificateStatusDto { get; private set; }
    }
}
