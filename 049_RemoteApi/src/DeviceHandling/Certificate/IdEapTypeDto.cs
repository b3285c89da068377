/*
 * Choices for how the EAP identity is formed in an enable request. Each member serializes by its
 * name.
 */
using System.Runtime.Serialization;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    [DataContract]
    public enum IdEapTypeDto
    {
        [EnumMember]
        FullyQualifiedDomainName,

        [EnumMember]
        MacAddress,

        [EnumMember]
        UserDefined
    }
}
