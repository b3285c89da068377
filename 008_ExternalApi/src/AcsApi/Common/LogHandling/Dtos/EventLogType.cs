/*
 * Names event log entry kinds: recording start, stop and failures, disk errors and warnings, and
 * camera status changes.
 */
using System.ComponentModel;

namespace ExternalApi.AcsApi.Common.LogHandling.Dtos
{
    public enum EventLogType
    {
        /// <summary>
        /// Each Description repeats its member name exactly, so a renamed member keeps the old text
        /// unless its attribute is edited too.
        /// </summary>
        [Description("RecordingStarted")]
        RecordingStarted,
        [Description("RecordingStopped")]
        RecordingStopped,
        [Description("DiskError")]
        DiskError,
        [Description("DiskWarning")]
        DiskWarning,
        [Description("RecordingFailCameraAccess")]
        RecordingFailCameraAccess,
        [Description("RecordingFailure")]
        RecordingFailure,
        [Description("CameraStatusDown")]
        CameraStatusDown,
        [Description("CameraStatusUp")]
        CameraStatusUp
    }
}
