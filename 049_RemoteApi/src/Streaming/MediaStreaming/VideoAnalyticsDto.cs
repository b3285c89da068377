using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Whether video analytics is on for a camera, with a version number.
    /// </summary>
    [DataContract]
    public class VideoAnalyticsDto
    {
        public VideoAnalyticsDto(int cameraId, int version, bool isEnabled)
        {
            CameraId = cameraId;
            Version = version;
            IsEnabled = isEnabled;
        }

        [DataMember]
        public int CameraId { get; private set; }

        [DataMember]
        public int Version { get; private set; }

        [DataMember]
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// For an ONVIF camera: whether its analytics data is included in the stream.
        /// </summary>
        [DataMember]
        public bool IncludeAnalyticsData { get; set; }
    }
}
