/*
 * Data contract for one device entry in the version 1 Site Designer format. Each DataMember name
 * maps a JSON key to a property, and several keys differ from the property names. Values that look
 * numeric, such as retention time, frame rate and resolution, are held as plain strings, so any
 * conversion is left to the code that reads them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.V1
{
    [DataContract]
    public class SiteDesignerDeviceV1
    {
        [DataMember(Name = "name")]
        public string CameraName { get; set; }

        /// <summary>
        /// The key piaName fills Model, and piaType fills ItemType.
        /// </summary>
        [DataMember(Name = "piaName")]
        public string Model { get; set; }

        [DataMember(Name = "piaType")]
        public string ItemType { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "retentionTime")]
        public string RetentionTime { get; set; }

        /// <summary>
        /// The value under dayTriggerTime is stored here unchanged, as a string.
        /// </summary>
        [DataMember(Name = "dayTriggerTime")]
        public string DayRecordingPercentage { get; set; }

        [DataMember(Name = "useAudio")]
        public string UseAudio { get; set; }

        [DataMember(Name = "frameRate")]
        public string FrameRate { get; set; }

        [DataMember(Name = "zipStrength")]
        public string ZipStrength { get; set; }

        [DataMember(Name = "compression")]
        public string Compression { get; set; }

        /// <summary>
        /// resolutionVertical fills the height and resolutionHorizontal fills the width.
        /// </summary>
        [DataMember(Name = "resolutionVertical")]
        public string ResolutionHeight { get; set; }

        [DataMember(Name = "resolutionHorizontal")]
        public string ResolutionWidth { get; set; }

        [DataMember(Name = "videoEncoding")]
        public SiteDesignerVideoEncoding VideoEncoding { get; set; }

        [DataMember(Name = "recordingSchedules")]
        public IEnumerable<SiteDesignerRecordingSchedule> RecordingSchedules { get; set; }
    }
}
