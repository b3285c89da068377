using System.Runtime.Serialization;

namespace WindowsClientApi.Services.OnScreenControl
{
    /// <summary>
    /// Unknown is the last value, not the zero default.
    /// </summary>
    [DataContract]
    public enum ResponseValueTypeDto
    {
        [EnumMember]
        String = 0,

        [EnumMember]
        Integer = 1,

        [EnumMember]
        Boolean = 2,

        [EnumMember]
        Array = 3,

        [EnumMember]
        Object = 4,

        [EnumMember]
        Unknown = 5,

        // The on-screen control menu's name for a plain text reply (not in the contract).
        Plaintext = String
    }
}
