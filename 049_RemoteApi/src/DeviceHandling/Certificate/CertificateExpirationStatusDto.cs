/*
 * Expiration state of a certificate, with each member exposed to data contract serialization
 * through EnumMember.
 */
using System.Runtime.Serialization;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    [DataContract]
    public enum CertificateExpirationStatusDto
    {
        [EnumMember]
        Ok,

        [EnumMember]
        AboutToExpire,

        [EnumMember]
        Expired
    }
}
