/*
 * Carries a new VideoProfile for an existing live view profile entity, identified by
 * ProfileEntityId together with its ProfileEntityVersion. Unlike LiveViewProfileDBDto, it has no
 * base class and no parameterless constructor.
 */
namespace WindowsClientApi.Video.LiveViewStreaming
{
    using WindowsClientApi.Streaming.MediaStreaming;
    using System.Runtime.Serialization;

    [DataContract]
    public class UpdateLiveViewProfileDBDto
    {
        public UpdateLiveViewProfileDBDto(int profileEntityId, int profileEntityVersion, VideoProfileDto videoProfile)
        {
            ProfileEntityId = profileEntityId;
            ProfileEntityVersion = profileEntityVersion;
            VideoProfile = videoProfile;
        }

        [DataMember]
        public int ProfileEntityId { get; private set; }

        [DataMember]
        public int ProfileEntityVersion { get; private set; }

        [DataMember]
        public VideoProfileDto VideoProfile { get; private set; }
    }
}
