using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// Unknown is the default value zero.
    /// </summary>
    [DataContract]
    public enum ScheduleTypeDto
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Never,
        [EnumMember]
        Always,
        [EnumMember]
        Custom,
        [EnumMember]
        ServerInternal,

        // The names the client code also gives these values (not in the contract: a value is sent under the name above).
        CustomSchedule = Custom,
        AlwaysActive = Always,
        AlwaysSchedule = Always,

        // Values the newer client pages use.
        [EnumMember] Recording,
        [EnumMember] PreMonth,
        [EnumMember] Period
    }
}
