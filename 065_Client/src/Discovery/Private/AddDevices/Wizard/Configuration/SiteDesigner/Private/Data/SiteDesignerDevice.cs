/*
 * Contract for one device entry in a Site Designer project. Settings stay as raw strings until the
 * parser turns them into numbers, booleans and a resolution, falling back to the project defaults
 * when a value does not parse. Only devices whose piaType contains camera are converted.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using SiteDesignerVideoEncoding = Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.SiteDesignerVideoEncoding;

namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Private.Data
{
    [DataContract]
    public class SiteDesignerDevice
    {
        [DataMember(Name = "name")]
        public string CameraName { get; set; }

        [DataMember(Name = "piaName")]
        public string Model { get; set; }

        /// <summary>
        /// The parser keeps a device only when this text contains the lowercase word camera, so a
        /// null value here cannot be filtered.
        /// </summary>
        [DataMember(Name = "piaType")]
        public string ItemType { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "retentionTime")]
        public string RetentionTime { get; set; }

        [DataMember(Name = "dayTriggerTime")]
        public string DayRecordingPercentage { get; set; }

        [DataMember(Name = "useAudio")]
        public string UseAudio { get; set; }

        [DataMember(Name = "frameRate")]
        public string FrameRate { get; set; }

        [DataMember(Name = "compression")]
        public string Compression { get; set; }

        [DataMember(Name = "resolutionVertical")]
        public string ResolutionHeight { get; set; }

        [DataMember(Name = "resolutionHorizontal")]
        public string ResolutionWidth { get; set; }

        [DataMember(Name = "videoEncoding")]
        public SiteDesignerVideoEncoding VideoEncoding { get; set; }

        /// <summary>
        /// When this is null, the parser derives a single recording type from retentionTime and
        /// dayTriggerTime instead.
        /// </summary>
        [DataMember(Name = "recordingSchedules")]
        public IEnumerable<SiteDesignerRecordingSchedule> RecordingSchedules { get; set; }
    }
}
