using System.Runtime.Serialization;

namespace WindowsClientApi.Services.OnScreenControl
{
    /// <summary>
    /// Serialized by name; Display is the zero default.
    /// </summary>
    [DataContract]
    public enum ResponseVmsHintDto
    {
        [EnumMember]
        Display = 0,

        [EnumMember]
        Store = 1,

        [EnumMember]
        Unknown = 2
    }
}
