using System.Runtime.Serialization;

namespace WindowsClientApi.Video.MotionDetection
{
    /// <summary>
    /// The result of adding an object detection scenario on a camera.
    /// </summary>
    [DataContract]
    public enum ObjectDetectionResultCode
    {
        [EnumMember]
        Success,
        [EnumMember]
        Failure,
        /// <summary>The camera holds as many scenarios as it can.</summary>
        [EnumMember]
        TooManyScenariosForCameraError
    }
}
