/*
 * Door station states, serialized by name: Undefined 0 (default), Calling 1, Idle 2, Active 3.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    [DataContract]
    public enum DoorStationState
    {
        [EnumMember] Undefined,
        [EnumMember] Calling,
        [EnumMember] Idle,
        [EnumMember] Active
    }
}
