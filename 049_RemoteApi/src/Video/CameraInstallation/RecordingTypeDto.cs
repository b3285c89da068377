using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.CameraInstallation
{
    /// <summary>
    /// Which recordings a streaming profile set up during installation is used for. A flags value:
    /// one profile may serve both motion and continuous recording (Motion | Continuous).
    /// </summary>
    [Flags]
    [DataContract]
    public enum RecordingTypeDto
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Motion = 1,

        [EnumMember]
        Continuous = 2,

        /// <summary>
        /// The camera only streams; no recording is set up.
        /// </summary>
        [EnumMember]
        StreamingOnlyCamera = 4,

        /// <summary>
        /// Differs from None, which means no recording.
        /// </summary>
        [EnumMember]
        Unknown = 8,

        MotionDetection = Motion
    }
}
