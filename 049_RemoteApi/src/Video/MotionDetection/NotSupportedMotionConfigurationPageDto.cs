using System.Runtime.Serialization;

namespace WindowsClientApi.Video.MotionDetection
{
    /// <summary>
    /// The camera's motion detection can't be configured.
    /// </summary>
    [DataContract]
    public class NotSupportedMotionConfigurationPageDto : IMotionDetectionConfigurationPageDto
    {
        public bool IsConfigurable => false;
    }
}
