/*
 * Says whether a RangeParameterDto's values are whole or fractional numbers.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    [DataContract]
    public enum UnitTypeDto
    {
        [EnumMember]
        Integer = 0,
        [EnumMember]
        Float = 1
    }
}
