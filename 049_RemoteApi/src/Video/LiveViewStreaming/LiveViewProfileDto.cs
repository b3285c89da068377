/*
 * Pairs a live view type with its video profile. Both are fixed at construction, and the private
 * setters leave them writable only inside the class and by the serializer.
 */
namespace WindowsClientApi.Video.LiveViewStreaming
{
    using WindowsClientApi.Common;
    using WindowsClientApi.Streaming.MediaStreaming;
    using System.Runtime.Serialization;

    [DataContract]
    public class LiveViewProfileDto
    {
        public LiveViewProfileDto(LiveViewTypeDto viewType, VideoProfileDto videoProfile)
        {
            ViewType = viewType;
            VideoProfile = videoProfile;
        }

        [DataMember]
        public LiveViewTypeDto ViewType { get; private set; }

        [DataMember]
        public VideoProfileDto VideoProfile { get; private set; }
    }
}
