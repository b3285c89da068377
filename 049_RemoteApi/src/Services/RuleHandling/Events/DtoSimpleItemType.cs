/*
 * Simple item value types, serialized by name: Integer 0, String 1, Boolean 2.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Events
{
    [DataContract]
    public enum DtoSimpleItemType
    {
        [EnumMember]
        Integer,
        [EnumMember]
        String,
        [EnumMember]
        Boolean,
    }
}
