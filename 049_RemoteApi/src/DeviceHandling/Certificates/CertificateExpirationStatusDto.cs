/*
 * A three-state certificate expiry status whose numeric values, 0 to 2, are fixed and do not
 * depend on member order.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [DataContract]
    public enum CertificateExpirationStatusDto
    {
        [EnumMember]
        Ok = 0,
        [EnumMember]
        AboutToExpire = 1,
        [EnumMember]
        Expired = 2
    }
}
