using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Access control event that can trigger a rule.
    /// </summary>
    [DataContract]
    public enum AccessControlTriggerType
    {
        [EnumMember] Undefined,
        [EnumMember] DoorAccessed,
        [EnumMember] DoorForcedOpen,
        [EnumMember] DoorOpenTooLong,
        [EnumMember] AccessDenied
    }
}
