using System.Runtime.Serialization;

namespace WindowsClientApi.Video.MotionDetection
{
    /// <summary>
    /// Whether an object detection scenario can be added on a camera, or why not.
    /// </summary>
    [DataContract]
    public enum ObjectDetectionSupportResult
    {
        [EnumMember]
        ScenarioSupported,
        [EnumMember]
        ComponentNotStarted,
        [EnumMember]
        MultiSensorCamera,
        [EnumMember]
        VirtualViewArea,
        [EnumMember]
        FirmwareTooLow,
        [EnumMember]
        AcapNotInstalled,

        // The name the add devices wizard gives the first (not in the contract).
        Supported = ScenarioSupported
    }
}
