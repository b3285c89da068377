using System.Runtime.Serialization;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    /// <summary>
    /// Serialized by member name; the numbers matter only for integer casts.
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

        // The camera feature service's name for a plain text reply (not in the contract).
        Text = String
    }
}
