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
        Unknown = 2,
        // A reply that is a URL (the on-screen control menu's hint).
        [EnumMember]
        Url = 3,

        // The older on-screen control service's name for a reply shown on screen (not in the contract).
        OnScreenTemporary = Display
    }
}
