/*
 * Kinds of EAP identity: fully qualified domain name (0), MAC address (1) or user defined (2).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [DataContract]
    public enum IdEapTypeDto
    {
        [EnumMember]
        FullyQualifiedDomainName = 0,

        [EnumMember]
        MacAddress = 1,

        [EnumMember]
        UserDefined = 2
    }
}
