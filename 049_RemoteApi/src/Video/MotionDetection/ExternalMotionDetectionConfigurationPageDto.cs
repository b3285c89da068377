using System.Runtime.Serialization;

namespace WindowsClientApi.Video.MotionDetection
{
    /// <summary>
    /// The camera's motion detection is configured on a web page of the camera, at <see cref="UrlSubPath"/>.
    /// </summary>
    [DataContract]
    public class ExternalMotionDetectionConfigurationPageDto : IMotionDetectionConfigurationPageDto
    {
        public ExternalMotionDetectionConfigurationPageDto(string urlSubPath)
        {
            UrlSubPath = urlSubPath;
        }

        [DataMember]
        public string UrlSubPath { get; private set; }

        public bool IsConfigurable => true;
    }
}
