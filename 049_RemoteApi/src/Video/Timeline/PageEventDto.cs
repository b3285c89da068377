/*
 * A single timeline event with a start time, an optional end, the rule type it relates to and a
 * sequence id; a null End means no end time is set.
 */
using System;
using System.Runtime.Serialization;

using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling;

namespace WindowsClientApi.Video.Timeline
{
    [DataContract]
    public class PageEventDto : Dto
    {
        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime? End { get; set; }

        [DataMember]
        public RuleType RuleType { get; set; }

        [DataMember]
        public int SequenceId { get; set; }
    }
}
