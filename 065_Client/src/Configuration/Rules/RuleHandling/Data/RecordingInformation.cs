using System;

namespace Client.Configuration.Rules.RuleHandling.Data
{
    /// <summary>
    /// A camera's recording rules, one per recording method, with its storage's retention time.
    /// </summary>
    public class RecordingInformation
    {
        public RuleModel ContinuousRecordSetting { get; set; }

        public RuleModel ManualRecordSetting { get; set; }

        public RuleModel MotionDetectionRecordSetting { get; set; }

        public RuleModel ObjectDetectionRecordSetting { get; set; }

        /// <summary>Whether the motion detection recording rule is on; null without one.</summary>
        public bool? MotionDetectionEnabledSetting => MotionDetectionRecordSetting?.IsEnabled;

        public bool IsConfigurable { get; set; }

        /// <summary>
        /// Null when the camera has no storage or keeps recordings without limit.
        /// </summary>
        public TimeSpan? RetentionTime { get; set; }

        public bool IsStorageTelvonexRecorder { get; set; }
    }
}
