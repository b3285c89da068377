using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Events
{
    /// <summary>
    /// Error is the zero default, so an unset value reads as Error.
    /// </summary>
    [DataContract]
    public enum DeviceEventActivityDto
    {
        [EnumMember]
        Error = 0,

        [EnumMember]
        StateActive = 1,

        [EnumMember]
        StateInactive = 2,

        [EnumMember]
        StartedReceiving = 3
    }
}
