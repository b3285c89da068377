/*
 * Holds a weekly schedule as one list of intervals per weekday. Each list is bound through
 * DataContract serialization to a lowercase day key such as "monday", and the whole object is the
 * timeData member of SiteDesignerSchedule.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    [DataContract]
    public class SiteDesignerScheduleData
    {
        /// <summary>
        /// No initializer assigns these properties, so a weekday whose key is absent from the data
        /// stays null rather than becoming an empty list.
        /// </summary>
        [DataMember(Name = "monday")]
        public IEnumerable<SiteDesignerScheduleInterval> Monday { get; set; }

        [DataMember(Name = "tuesday")]
        public IEnumerable<SiteDesignerScheduleInterval> Tuesday { get; set; }

        [DataMember(Name = "wednesday")]
        public IEnumerable<SiteDesignerScheduleInterval> Wednesday { get; set; }

        [DataMember(Name = "thursday")]
        public IEnumerable<SiteDesignerScheduleInterval> Thursday { get; set; }

        [DataMember(Name = "friday")]
        public IEnumerable<SiteDesignerScheduleInterval> Friday { get; set; }

        [DataMember(Name = "saturday")]
        public IEnumerable<SiteDesignerScheduleInterval> Saturday { get; set; }

        [DataMember(Name = "sunday")]
        public IEnumerable<SiteDesignerScheduleInterval> Sunday { get; set; }
    }
}
