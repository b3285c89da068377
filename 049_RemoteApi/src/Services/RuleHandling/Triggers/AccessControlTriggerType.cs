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
        [EnumMember] AccessDenied,
        [EnumMember] DoorIsOpened,
        [EnumMember] DoorIsLocked,
        [EnumMember] DoorIsUnlocked,

        // The names the client code also gives these values (not in the contract: a value is sent under the name above).
        None = Undefined,
        Unknown = Undefined,
        Accessed = DoorAccessed,
        AccessPointIsAccessed = DoorAccessed
    }
}
