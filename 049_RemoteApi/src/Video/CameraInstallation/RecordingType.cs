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
        Motion = MotionDetection,

        // Where the older add-devices wizard (Client.Discovery) keeps the recordings.
        [EnumMember]
        EdgeRecording = 4,

        [EnumMember]
        ServerRecording = 5,

        [EnumMember]
        ClientRecording = 6,

        [EnumMember]
        Event = 7,

        [EnumMember]
        EventLocal = 8
    }
}
