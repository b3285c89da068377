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
        [EnumMember] GrantAccess
    }
}
