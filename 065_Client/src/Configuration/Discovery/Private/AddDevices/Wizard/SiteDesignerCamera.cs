/*
 * Holds the settings of one camera from a site designer import, on top of what SiteDesignerDevice
 * provides: retention, audio flags, zipstream settings, and one group each for motion and
 * continuous recording. It has no logic. Its nullable members let an unset value be told apart
 * from zero or false.
 */
using System;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard
{
    public class SiteDesignerCamera : SiteDesignerDevice
    {
        public TimeSpan RetentionTime { get; set; }

        public bool LiveViewAudioEnabled { get; set; }

        public bool RecordingAudioEnabled { get; set; }

        // ZipStream
        public int? ZipStrength { get; set; }

        public ZipStreamProfileName ZipstreamProfile { get; set; }

        // Motion
        public VideoEncodingDto? MotionVideoEncoding { get; set; }

        public NumericImageResolutionDto MotionResolution { get; set; }

        public int? MotionCompression { get; set; }

        public int? MotionFrameRate { get; set; }

        public string MotionScheduleId { get; set; }

        public int? MotionEstimatedBandwidth { get; set; }

        public int? MotionEstimatedStorage { get; set; }

        public bool? MotionAverageBitrateEnabled { get; set; }

        // Continuous
        public VideoEncodingDto? ContinuousVideoEncoding { get; set; }

        public NumericImageResolutionDto ContinuousResolution { get; set; }

        public int? ContinuousCompression { get; set; }

        public int? ContinuousFrameRate { get; set; }

        public string ContinuousScheduleId { get; set; }

        public int? ContinuousEstimatedBandwidth { get; set; }

        public int? ContinuousEstimatedStorage { get; set; }

        public bool? ContinuousAverageBitrateEnabled { get; set; }
    }
}
