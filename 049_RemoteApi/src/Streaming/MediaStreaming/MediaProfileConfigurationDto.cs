/*
 * Pairs a camera media profile with its encoding capabilities, as two references stored as passed
 * and exposed read-only.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class MediaProfileConfigurationDto
    {
        public MediaProfileConfigurationDto (CameraMediaProfileDto cameraMediaProfileDto, MediaEncodingCapabilitiesDto mediaCapabilitiesDto)
        {
            this.CameraMediaProfileDto = cameraMediaProfileDto;
            this.MediaCapabilitiesDto = mediaCapabilitiesDto;
        }

        /// <summary>
        /// Only the constructor or the serializer sets these members; callers can read them but not
        /// replace them.
        /// </summary>
        [DataMember]
        public CameraMediaProfileDto CameraMediaProfileDto
        {
            get;
            private set;
        }

        [DataMember]
        public MediaEncodingCapabilitiesDto MediaCapabilitiesDto
        {
            get;
            private set;
        }
    }
}
