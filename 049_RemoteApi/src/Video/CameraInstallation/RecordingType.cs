using System.Runtime.Serialization;

namespace WindowsClientApi.Video.CameraInstallation
{
    /// <summary>
    /// Recording set up during camera installation; Unknown differs from None, which means no
    /// recording.
    /// </summary>
    [DataContract]
    public enum RecordingType
    {
        [EnumMember]
        Unknown,

        [EnumMember]
        MotionDetection,

        [EnumMember]
        Continuous,

        [EnumMember]
        None,

        // Values the newer client pages use.
        Motion = MotionDetection
    }
}
