/*
 * Bundles the security settings that are set on and read from a server: the CA certificate mode,
 * the raw certificate bytes and display name, and a passphrase with a flag that says whether to
 * remember it.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [DataContract]
    public class SecuritySettingsDto : Dto
    {
        /// <summary>
        /// Stores each argument as given, with no validation, so null certificate bytes, a null
        /// name or a null passphrase pass straight through.
        /// </summary>
        public SecuritySettingsDto(CACertificateModeDto caCertificateModeDto, byte[] caCertificate, string caCertificateDisplayName, string passphrase, bool rememberPassphrase)
        {
            CACertificateModeDto = caCertificateModeDto;
            CACertificate = caCertificate;
            CACertificateDisplayName = caCertificateDisplayName;
            RememberPassphrase = rememberPassphrase;
            Passphrase = passphrase;
        }

        [DataMember]
        public CACertificateModeDto CACertificateModeDto { get; private set; }

        [DataMember]
        public byte[] CACertificate { get; private set; }

        [DataMember]
        public string CACertificateDisplayName { get; private set; }

        [DataMember]
        public bool RememberPassphrase { get; private set; }

        [DataMember]
        public string Passphrase { get; private set; }
    }
}
