using System.Runtime.Serialization;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    /// <summary>
    /// Tells the receiver what to do with a feature response.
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

        // The camera feature services' names (not in the contract): a reply to show; a reply sent
        // without a hint reads as the zero value.
        Show = Display,
        None = Display
    }
}
