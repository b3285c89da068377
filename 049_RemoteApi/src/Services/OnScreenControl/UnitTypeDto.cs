/*
 * Number kinds for a unit: Integer (0), the default, or Fraction (1).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.OnScreenControl
{
    [DataContract]
    public enum UnitTypeDto
    {
        [EnumMember]
        Integer = 0,

        [EnumMember]
        Fraction = 1
    }
}
