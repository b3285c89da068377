using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// New profile and audio settings sent to update a camera, profiles keyed by quality level.
    /// </summary>
    [DataContract]
    public class MediaProfileUpdateDto
    {
        public MediaProfileUpdateDto(IDictionary<QualityLevel, CameraMediaProfileDto> mediaProfiles, 
            int? microphoneAuxDeviceId, 
            bool liveViewAudio, 
            bool recordAudio, 
            int? speakerDeviceId, 
            VideoAnalyticsDto videoAnalytics)
        {
            MediaProfiles = mediaProfiles;
            MicrophoneAuxDeviceId = microphoneAuxDeviceId;
            LiveViewAudio = liveViewAudio;
            RecordAudio = recordAudio;
            SpeakerDeviceId = speakerDeviceId;
            VideoAnalytics = videoAnalytics;
        }

        [DataMember]
        public IDictionary<QualityLevel, CameraMediaProfileDto> MediaProfiles { get; }

        [DataMember]
        public int? MicrophoneAuxDeviceId { get; }

        [DataMember]
        public bool LiveViewAudio { get; }

        [DataMember]
        public bool RecordAudio { get; }

        [DataMember]
        public int? SpeakerDeviceId { get; set; }

        [DataMember]
        public VideoAnalyticsDto VideoAnalytics { get; }
    }
}
