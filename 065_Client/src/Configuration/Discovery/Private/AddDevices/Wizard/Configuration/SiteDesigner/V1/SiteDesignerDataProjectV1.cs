/*
 * Data contract for the project part of version 1 data: its devices, project name, model version,
 * project-wide default settings and schedules. All default settings are kept as strings, so any
 * parsing into numbers or flags has to happen wherever they are used.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.V1
{
    [DataContract]
    public class SiteDesignerDataProjectV1
    {
        /// <summary>
        /// The devices come from the "devices" key but are exposed under the name Cameras.
        /// </summary>
        [DataMember(Name = "devices")]
        public IEnumerable<SiteDesignerDeviceV1> Cameras { get; set; }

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

        [DataMember(Name = "defaultZipStrength")]
        public string DefaultZipStrength { get; set; }

        /// <summary>
        /// This property is filled from the "defaultDayTriggerTime" key, whatever its name
        /// suggests.
        /// </summary>
        [DataMember(Name = "defaultDayTriggerTime")]
        public string DefaultDayRecordingPercentage { get; set; }

        [DataMember(Name = "schedules")]
        public IEnumerable<SiteDesignerScheduleV1> Schedules { get; set; }
    }
}
