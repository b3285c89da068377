/*
 * Reports the motion detection version that is active next to the highest supported one; both can
 * be replaced through public setters after construction.
 */
namespace WindowsClientApi.Video.MotionDetection
{
    using System.Runtime.Serialization;

    [DataContract]
    public class VmdVersionResultDto
    {
        public VmdVersionResultDto(MotionDetectionVersionDto activeVersion, MotionDetectionVersionDto highestSupportedVersion)
        {
            this.ActiveVersion = activeVersion;
            this.HighestSupportedVersion = highestSupportedVersion;
        }

        [DataMember]
        public MotionDetectionVersionDto ActiveVersion { get; set; }

        [DataMember]
        public MotionDetectionVersionDto HighestSupportedVersion { get; set; }
    }
}
