/*
 * Schedule recurrence kinds, serialized by name: Undefined 0 (default), Daily 1, Weekly 2,
 * SingleEvent 3.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Schedule
{
    [DataContract]
    public enum RecurrenceTypeDto
    {
        [EnumMember]
        Undefined,
        [EnumMember]
        Daily,
        [EnumMember]
        Weekly,
        [EnumMember]
        SingleEvent
    }
}
