/*
 * Describes one video encoder of a camera: its name, its token and, for each supported encoding,
 * the resolutions and frame rate it allows. IsIdentical compares two encoders only by these
 * per-encoding capabilities, so name and token play no part. MediaProfileConfigurationsDto keys
 * these objects by token when it checks profiles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class VideoEncoderCapabilitiesDto
    {
        public VideoEncoderCapabilitiesDto(string videoEncoderName, IDictionary<VideoEncodingDto, VideoEncodingCapabilitiesDto> encodingCapabilities)
        {
            VideoEncoderName = videoEncoderName;
            VideoEncodingCapabilities = encodingCapabilities;
        }

        [DataMember]
        public string VideoEncoderName { get; private set; }

        /// <summary>
        /// The token of the encoder instance on the camera; the key the capabilities are stored under.
        /// </summary>
        [DataMember]
        public string VideoEncoderToken { get; set; }

        /// <summary>
        /// The "no encoder" entry of the encoder choices (no name, no encodings).
        /// </summary>
        public static VideoEncoderCapabilitiesDto Empty { get; } = new VideoEncoderCapabilitiesDto(string.Empty, new Dictionary<VideoEncodingDto, VideoEncodingCapabilitiesDto>());

        [DataMember]
        public IDictionary<VideoEncodingDto, VideoEncodingCapabilitiesDto> VideoEncodingCapabilities { get; private set; }

        public bool IsIdentical(VideoEncoderCapabilitiesDto other)
        {
            // A null other is treated as not identical instead of raising an error.
            if (other == null)
            {
                return false;
            }
            return HasIdenticalVideoEncodingCapabilities(other);
        }

        private bool HasIdenticalVideoEncodingCapabilities(VideoEncoderCapabilitiesDto other)
        {
            // Comparing the key sets first ensures that every lookup into other below finds its
            // key.
            if (!HasIdenticalVideoEncodingSupport(other))
            {
                return false;
            }
            foreach (var encoding in VideoEncodingCapabilities.Keys)
            {
                var myCapability = VideoEncodingCapabilities[encoding];
                // This lookup cannot miss because the key sets are equal. Each pair is compared by
                // VideoEncodingCapabilitiesDto.IsIdentical, which looks at resolutions and maximum
                // frame rate.
                var otherCapability = other.VideoEncodingCapabilities[encoding];
                if (!myCapability.IsIdentical(otherCapability))
                {
                    return false;
                }
            }

            return true;
        }

        private bool HasIdenticalVideoEncodingSupport(VideoEncoderCapabilitiesDto other)
        {
            var myVideoEncodings = VideoEncodingCapabilities.Keys;
            var otherVideoEncodings = other.VideoEncodingCapabilities.Keys;
            // Equal counts, plus every own key found in other, mean the two key sets are the same.
            // For example, {A, B} and {B, A} match, while {A} and {A, B} fail on count.
            if (myVideoEncodings.Count != otherVideoEncodings.Count)
            {
                return false;
            }
            if (!myVideoEncodings.All(otherVideoEncodings.Contains))
            {
                return false;
            }
            return true;
        }
    }
}
