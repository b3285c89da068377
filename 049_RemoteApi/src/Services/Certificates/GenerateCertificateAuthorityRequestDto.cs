namespace WindowsClientApi.Services.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Asks the server to generate a certificate authority whose private key is protected by the passphrase.
    /// </summary>
    [DataContract]
    public class GenerateCertificateAuthorityRequestDto
    {
        public GenerateCertificateAuthorityRequestDto(string passphrase)
        {
            Passphrase = passphrase;
        }

        [DataMember]
        public string Passphrase { get; private set; }
    }
}
