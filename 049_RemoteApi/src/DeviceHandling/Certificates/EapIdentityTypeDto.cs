/*
 * Ways to choose the EAP identity of a device; Custom (2) and SpecifyManually (3) are separate
 * values.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [DataContract]
    public enum EapIdentityTypeDto
    {
        [EnumMember]
        DeviceMacAddress = 0,

        [EnumMember]
        DeviceHostName = 1,

        [EnumMember]
        Custom = 2,
        [EnumMember] SpecifyManually = 3,
    }
}
