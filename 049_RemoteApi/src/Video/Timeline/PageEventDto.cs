using System;
using System.Runtime.Serialization;

using RemoteApi.Common;
using RemoteApi.Services.RuleHandling;

namespace RemoteApi.Video.Timeline
{
    /// <summary>
    /// A single event on the timeline.
    /// </summary>
    [DataContract]
    public class PageEventDto : Dto
    {
        [DataMember]
        public DateTime Start { get; set; }

        /// <summary>
        /// Null means the event has no end time.
        /// </summary>
        [DataMember]
        public DateTime? End { get; set; }

        [DataMember]
        public RuleType RuleType { get; set; }

        [DataMember]
        public int SequenceId { get; set; }
    }
}
