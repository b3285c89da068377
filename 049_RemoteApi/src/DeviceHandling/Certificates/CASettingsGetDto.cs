/*
 * Carries certificate authority settings: the certificate as two byte arrays with a display name,
 * a passphrase and whether to keep it, the validity length in days and its status, and a read-only
 * details list. Every member is set by assignment; there is no constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [DataContract]
    public class CASettingsGetDto: Dto
    {
        [DataMember]
        public byte[] CACertificate { get; set; }

        [DataMember]
        public byte[] CACertificatePublic { get; set; }

        [DataMember]
        public string CACertificateDisplayName { get; set; }

        [DataMember]
        public bool ShouldRememberPassphrase { get; set; }

        [DataMember]
        public string Passphrase { get; set; }

        [DataMember]
        public int ValidDays { get; set; }

        [DataMember]
        public CertificateValidityPeriodStatusDto ValidityPeriodStatus { get; set; }

        [DataMember]
        public IReadOnlyList<CertificateDetailsDto> Details { get; set; }
    }
}
