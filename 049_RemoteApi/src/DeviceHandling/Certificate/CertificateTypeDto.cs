/*
 * Certificate kinds sent over the data contract. Each member serializes by its name, so renaming a
 * member changes the value sent on the wire.
 */
using System.Runtime.Serialization;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    [DataContract]
    public enum CertificateTypeDto
    {
        [EnumMember]
        CA,

        [EnumMember]
        Device,
        [EnumMember] Authority,
        [EnumMember] Client,
        [EnumMember] None,
        [EnumMember] Server,
        [EnumMember] Unknown,
        [EnumMember] UnknownCA,
    }
}
