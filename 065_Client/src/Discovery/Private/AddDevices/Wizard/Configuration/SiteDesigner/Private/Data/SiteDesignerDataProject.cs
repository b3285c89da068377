/*
 * Contract for the project object of a Site Designer payload, holding the device list, the
 * schedule list and the project-wide defaults. Every setting arrives as text, and
 * SiteDesignerProjectParser uses a default only where a device's own value does not parse.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Private.Data
{
    [DataContract]
    public class SiteDesignerDataProject
    {
        [DataMember(Name = "devices")]
        public IEnumerable<SiteDesignerDevice> Cameras { get; set; }

        [DataMember(Name = "projectName")]
        public string ProjectName { get; set; }

        [DataMember(Name = "modelVersion")]
        public string Version { get; set; }

        [DataMember(Name = "defaultUseAudio")]
        public string DefaultUseAudio { get; set; }

        [DataMember(Name = "defaultFrameRate")]
        public string DefaultFrameRate { get; set; }

        [DataMember(Name = "defaultCompression")]
        public string DefaultCompression { get; set; }

        [DataMember(Name = "defaultRetentionTime")]
        public string DefaultRetentionTime { get; set; }

        /// <summary>
        /// The parser reads this as a percentage of day recording, where 0 means no recording and
        /// 100 means continuous.
        /// </summary>
        [DataMember(Name = "defaultDayTriggerTime")]
        public string DefaultDayRecordingPercentage { get; set; }

        [DataMember(Name = "schedules")]
        public IEnumerable<SiteDesignerSchedule> Schedules { get; set; }
        
    }
}
