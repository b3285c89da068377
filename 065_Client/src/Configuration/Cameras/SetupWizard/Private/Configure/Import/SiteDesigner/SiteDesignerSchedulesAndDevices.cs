using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import.SiteDesigner
{
    [DataContract]
    public class SiteDesignerRecordingSchedule
    {
        // Site Designer schedule id (may also be the "always" or "off" schedule)
        [DataMember(Name = "scheduleId")]
        public string Id { get; set; }

        /// <summary>
        /// Actions other than motion or continuous are skipped during import.
        /// </summary>
        [DataMember(Name = "action")]
        // either recording on motion (SiteDesignerRecordingAction.Motion) or continous recording(SiteDesignerRecordingAction.Continuous)
        public SiteDesignerRecordingAction Action { get; set; }
    }

    [DataContract]
    public class SiteDesignerScheduleInterval
    {
        // Starttime (HH:MM)
        [DataMember(Name = "start")]
        public string Start { get; set; }

        // Endtime (HH:MM)
        [DataMember(Name = "end")]
        public string End { get; set; }
    }

    [DataContract]
    public class SiteDesignerScheduleData
    {
        // Monday schedule
        [DataMember(Name = "mon")]
        public IEnumerable<SiteDesignerScheduleInterval> Monday { get; set; }

        // Tuesday schedule
        [DataMember(Name = "tue")]
        public IEnumerable<SiteDesignerScheduleInterval> Tuesday { get; set; }

        // Wednesday schedule
        [DataMember(Name = "wed")]
        public IEnumerable<SiteDesignerScheduleInterval> Wednesday { get; set; }

        // Thursday schedule
        [DataMember(Name = "thu")]
        public IEnumerable<SiteDesignerScheduleInterval> Thursday { get; set; }

        // Friday schedule
        [DataMember(Name = "fri")]
        public IEnumerable<SiteDesignerScheduleInterval> Friday { get; set; }

        // Saturday schedule
        [DataMember(Name = "sat")]
        public IEnumerable<SiteDesignerScheduleInterval> Saturday { get; set; }

        // Sunday schedule
        [DataMember(Name = "sun")]
        public IEnumerable<SiteDesignerScheduleInterval> Sunday { get; set; }
    }

    [DataContract]
    public class SiteDesignerSchedule
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "timeData")]
        public SiteDesignerScheduleData SiteDesignerScheduleData { get; set; }
    }

    /// <summary>
    /// A device in Site Designer.
    /// Only devices whose item type contains "camera" are treated as cameras.
    /// </summary>
    [DataContract]
    public class SiteDesignerDevice
    {
        // Name of this camera in Site Designer
        [DataMember(Name = "name")]
        public string CameraName { get; set; }

        /// <summary>
        /// Shown after the name in DisplayName.
        /// </summary>
        [DataMember(Name = "piaName")]
        public string Model { get; set; }

        /// <summary>
        /// Only devices whose type contains the lowercase text "camera" are imported.
        /// </summary>
        [DataMember(Name = "piaType")]
        public string ItemType { get; set; }

        // Helptext
        [DataMember(Name = "description")]
        public string Description { get; set; }

        // Retentiontime (days)
        [DataMember(Name = "retentionTime")]
        public string RetentionTime { get; set; }

        // Percentage of the day with recording
        [DataMember(Name = "dayTriggerTime")]
        public string DayRecordingPercentage { get; set; }

        // Use audio
        [DataMember(Name = "useAudio")]
        public string UseAudio { get; set; }

        /// <summary>
        /// Per-camera value as text; the project default applies when it does not parse as an
        /// integer.
        /// </summary>
        [DataMember(Name = "frameRate")]
        public string FrameRate { get; set; }

        [DataMember(Name = "compression")]
        public string Compression { get; set; }

        [DataMember(Name = "resolutionVertical")]
        public string ResolutionHeight { get; set; }

        [DataMember(Name = "resolutionHorizontal")]
        public string ResolutionWidth { get; set; }

        [DataMember(Name = "recordingSchedules")]
        public IEnumerable<SiteDesignerRecordingSchedule> RecordingSchedules { get; set; }
    }
}
