namespace WindowsClientApi.Services.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The passphrase that protects the certificate authority's private key.
    /// </summary>
    [DataContract]
    public class CertificateAuthorityPassphraseSetDto
    {
        [DataMember]
        public string Passphrase { get; set; }
    }
}
