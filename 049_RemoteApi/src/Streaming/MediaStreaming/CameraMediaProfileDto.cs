/*
 * Holds one media profile of a camera: its id and version, the camera id, the video encoder token,
 * the video profile and optional stream parameters. All properties have private setters, so a
 * changed profile is made as a new object through With, which passes each argument's Or the
 * current value. The token check in MediaProfileConfigurationsDto relies on this to swap only the
 * encoder token.
 */
using System.Runtime.Serialization;
using Telvonex.Core;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class CameraMediaProfileDto
    {
        public CameraMediaProfileDto(int mediaProfileId, int mediaProfileVersion, int cameraId, VideoProfileDto videoProfile, string videoEncoderToken)
        {
            MediaProfileId = mediaProfileId;
            MediaProfileVersion = mediaProfileVersion;
            CameraId = cameraId;
            VideoEncoderToken = videoEncoderToken;
            VideoProfile = videoProfile;
        }

        /// <summary>
        /// With the stream parameters (extra RTSP/VAPIX parameters of the stream; null for none).
        /// </summary>
        public CameraMediaProfileDto(int mediaProfileId, int mediaProfileVersion, int cameraId, VideoProfileDto videoProfile, string videoEncoderToken, string streamParameters)
            : this(mediaProfileId, mediaProfileVersion, cameraId, videoProfile, videoEncoderToken)
        {
            StreamParameters = streamParameters;
        }

        [DataMember]
        public int MediaProfileId { get; private set; }
        [DataMember]
        public int MediaProfileVersion { get; private set; }
        [DataMember]
        public int CameraId { get; private set; }
        [DataMember]
        public VideoProfileDto VideoProfile { get; private set; }
        [DataMember]
        public string VideoEncoderToken { get; private set; }

        [DataMember]
        public string StreamParameters { get; private set; }

        /// <summary>
        /// Builds a new instance instead of changing this one, so code still holding the old object
        /// keeps seeing the old values.
        /// </summary>
        public CameraMediaProfileDto With(With<int> mediaProfileId = default(With<int>),
            With<int> mediaProfileVersion = default(With<int>),
            With<int> cameraId = default(With<int>),
            With<VideoProfileDto> videoProfile = default(With<VideoProfileDto>),
            With<string> videoEncoderToken = default(With<string>))
        {
                 return new CameraMediaProfileDto(mediaProfileId.Or(MediaProfileId),
                 mediaProfileVersion.Or(MediaProfileVersion),
                 cameraId.Or(CameraId),
                 videoProfile.Or(VideoProfile),
                 videoEncoderToken.Or(VideoEncoderToken));
        }
    }
}
