using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Door action performed by an access control rule action.
    /// </summary>
    [DataContract]
    public enum AccessControlActionType
    {
        [EnumMember] Undefined,
        [EnumMember] Unlock,
        [EnumMember] Lock,
        [EnumMember] GrantAccess,
        /// <summary>Puts the door in its access controlled mode (credentials needed).</summary>
        [EnumMember] AccessControl,
        /// <summary>Overrides the door's schedule (unlocked until the next change).</summary>
        [EnumMember] Override,
        /// <summary>Access controlled mode with a PIN only.</summary>
        [EnumMember] AccessControlPinOnly,

        // The names the client code also gives these values (not in the contract: a value is sent under the name above).
        None = Undefined,
        Unknown = Undefined,
        DoorLock = Lock,
        LockDoor = Lock,
        DoorUnlock = Unlock,
        UnlockDoor = Unlock
    }
}
