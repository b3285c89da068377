/*
 * Outcome codes for a certificate update. Each member serializes by its name through EnumMember.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Certificate.Https
{
    [DataContract]
    public enum UpdateCertificateResultEnumDto
    {
        [EnumMember]
        Ok,

        [EnumMember]
        Failed,

        [EnumMember]
        Canceled
    }
}
