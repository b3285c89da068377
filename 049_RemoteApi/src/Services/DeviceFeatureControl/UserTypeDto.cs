/*
 * The user types that FeatureDto.Users lists, serialized with fixed values from 0 to 2.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    [DataContract]
    public enum UserTypeDto
    {
        [EnumMember]
        Admin = 0,
        [EnumMember]
        Operator = 1,
        [EnumMember]
        Event = 2,
    }
}
