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
        StartedReceiving = 3,

        // The names the client code also gives these values (not in the contract: a value is sent under the name above).
        Active = StateActive,
        High = StateActive,
        Inactive = StateInactive,
        Low = StateInactive,
        Ready = StartedReceiving,
        Initialized = StartedReceiving
    }
}
