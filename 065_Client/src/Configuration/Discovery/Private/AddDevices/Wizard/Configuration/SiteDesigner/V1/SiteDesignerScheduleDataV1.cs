/*
 * Weekly time data for a version 1 schedule, with one list of intervals for each day of the week.
 * Each list is filled from the JSON key made of the lowercase three-letter day name. A day whose
 * key is absent is left null after data contract deserialization, not an empty list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.V1
{
    [DataContract]
    public class SiteDesignerScheduleDataV1
    {
        [DataMember(Name = "mon")]
        public IEnumerable<SiteDesignerScheduleInterval> Monday { get; set; }

        [DataMember(Name = "tue")]
        public IEnumerable<SiteDesignerScheduleInterval> Tuesday { get; set; }

        [DataMember(Name = "wed")]
        public IEnumerable<SiteDesignerScheduleInterval> Wednesday { get; set; }

        [DataMember(Name = "thu")]
        public IEnumerable<SiteDesignerScheduleInterval> Thursday { get; set; }

        [DataMember(Name = "fri")]
        public IEnumerable<SiteDesignerScheduleInterval> Friday { get; set; }

        [DataMember(Name = "sat")]
        public IEnumerable<SiteDesignerScheduleInterval> Saturday { get; set; }

        [DataMember(Name = "sun")]
        public IEnumerable<SiteDesignerScheduleInterval> Sunday { get; set; }
    }
}
