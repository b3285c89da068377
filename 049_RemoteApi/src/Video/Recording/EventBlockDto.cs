/*
 * A block of recorded time on one camera tied to a rule type. Start and End are nullable and
 * get-only, so either bound may be missing and neither changes after construction.
 */
namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    using WindowsClientApi.Services.RuleHandling;

    [DataContract]
    public class EventBlockDto
    {
        public EventBlockDto(IdDto cameraId, DateTime? start, DateTime? end, RuleType ruleType)
        {
            this.CameraId = cameraId;
            this.Start = start;
            this.End = end;
            this.RuleType = ruleType;
        }

        [DataMember]
        public IdDto CameraId { get; }

        [DataMember]
        public DateTime? Start { get; }

        [DataMember]
        public DateTime? End { get; }

        [DataMember]
        public RuleType RuleType { get; }
    }
}
