/*
 * Kinds of JSON value a variable can hold, with numbers split into Integer (1), Fraction (2) and
 * Exponent (3); Unknown is 6.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.OnScreenControl
{   
    [DataContract]
    public enum JsonVariableFormatDto
    {
        [EnumMember]
        String = 0,
        
        [EnumMember]
        Integer = 1,

        [EnumMember]
        Fraction = 2,

        [EnumMember]
        Exponent = 3,

        [EnumMember]
        Boolean = 4,

        [EnumMember]
        Null = 5,

        [EnumMember]
        Unknown = 6
    }
}
