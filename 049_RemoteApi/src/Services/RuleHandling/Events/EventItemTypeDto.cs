/*
 * Value types an event item can have: Integer (0), String (1) or Boolean (2).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Events
{
    [DataContract]
    public enum EventItemTypeDto
    {
        [EnumMember]
        Integer = 0,

        [EnumMember]
        String = 1,

        [EnumMember]
        Boolean = 2
    }
}
