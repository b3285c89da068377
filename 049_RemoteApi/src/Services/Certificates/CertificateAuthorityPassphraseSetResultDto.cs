namespace WindowsClientApi.Services.Certificates
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// What storing the passphrase did on one server.
    /// </summary>
    [DataContract]
    public class CertificateAuthorityPassphraseSetResultDto : Dto
    {
        public CertificateAuthorityPassphraseSetResultDto(PassphraseResultDto result)
        {
            Result = result;
        }

        [DataMember]
        public PassphraseResultDto Result { get; private set; }
    }
}
