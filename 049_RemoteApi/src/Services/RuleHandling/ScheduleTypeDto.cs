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
        ServerInternal
    }
}
