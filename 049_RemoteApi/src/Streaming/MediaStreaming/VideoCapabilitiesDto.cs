using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// A camera's video capabilities: its encoders (keyed by encoder token) and what it supports of
    /// Zipstream and average bitrate.
    /// </summary>
    [DataContract]
    public class VideoCapabilitiesDto
    {
        public VideoCapabilitiesDto(IDictionary<string, VideoEncoderCapabilitiesDto> videoEncoderCapabilities)
        {
            VideoEncoderCapabilities = videoEncoderCapabilities;
        }

        [DataMember]
        public IDictionary<string, VideoEncoderCapabilitiesDto> VideoEncoderCapabilities { get; private set; }

        [DataMember]
        public bool SupportsZipStream { get; set; }

        [DataMember]
        public IReadOnlyList<ZipStreamProfileName> SupportedZipStreamProfileNames { get; set; }

        [DataMember]
        public bool SupportsAverageBitrate { get; set; }

        /// <summary>
        /// In kbit/s; null when the camera gives no maximum.
        /// </summary>
        [DataMember]
        public int? MaxAverageBitrate { get; set; }
    }
}
