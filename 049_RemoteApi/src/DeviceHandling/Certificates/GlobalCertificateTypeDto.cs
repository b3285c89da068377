/*
 * Two kinds of global certificate: the 802.1X root certificate (0) and the certificate authority
 * (1).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [DataContract]
    public enum GlobalCertificateTypeDto
    {
        [EnumMember]
        Dot1XRootCertificate = 0,

        [EnumMember]
        CertificateAuthority = 1
    }
}
