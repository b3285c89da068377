/*
 * Carries a client's change to a camera's media profiles and audio settings: the profiles keyed by
 * quality level, plus microphone, speaker, audio flags and analytics. The long constructor chains
 * to the short one and adds the server, microphone audio source, ffmpeg and live view settings,
 * internal speaker and Audio Manager targets. The seven-argument constructor chains to the long
 * one with those last five objects null. Any value a constructor does not take stays at its
 * default.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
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
            // The dictionary is stored as passed, so later changes by the caller show through; no
            // check is made on which quality levels it holds.
            MediaProfiles = mediaProfiles;
            MicrophoneAuxDeviceId = microphoneAuxDeviceId;
            LiveViewAudio = liveViewAudio;
            RecordAudio = recordAudio;
            SpeakerDeviceId = speakerDeviceId;
            VideoAnalytics = videoAnalytics;
        }

        /// <summary>
        /// The update of the newer streaming profiles page: with the camera's server, the audio
        /// source of the microphone, ffmpeg streaming, live view settings, the internal speaker and
        /// the Audio Manager targets.
        /// </summary>
        public MediaProfileUpdateDto(System.Guid serverId,
            IDictionary<QualityLevel, CameraMediaProfileDto> mediaProfiles,
            int? microphoneAuxDeviceId,
            int? microphoneAudioSourceId,
            bool liveViewAudio,
            bool recordAudio,
            int? speakerDeviceId,
            VideoAnalyticsDto videoAnalytics,
            FfmpegStreamingConfigurationDto ffmpegStreamingConfiguration,
            LiveViewSettingsDto liveViewSettings,
            SelectedInternalSpeakerDevice selectedInternalSpeakerDevice,
            IReadOnlyList<int> aamSpeakerIds)
            : this(mediaProfiles, microphoneAuxDeviceId, liveViewAudio, recordAudio, speakerDeviceId, videoAnalytics)
        {
            // Set after the chained constructor has run; when the short constructor is used alone,
            // these six stay at their defaults.
            ServerId = serverId;
            MicrophoneAudioSourceId = microphoneAudioSourceId;
            FfmpegStreamingConfiguration = ffmpegStreamingConfiguration;
            LiveViewSettings = liveViewSettings;
            SelectedInternalSpeakerDevice = selectedInternalSpeakerDevice;
            AamSpeakerIds = aamSpeakerIds;
        }

        /// <summary>
        /// The update the add-device wizard sends: profiles and audio only, nothing else changed.
        /// </summary>
        public MediaProfileUpdateDto(System.Guid serverId,
            IDictionary<QualityLevel, CameraMediaProfileDto> mediaProfiles,
            int? microphoneAuxDeviceId,
            int? microphoneAudioSourceId,
            bool liveViewAudio,
            bool recordAudio,
            int? speakerDeviceId)
            : this(serverId, mediaProfiles, microphoneAuxDeviceId, microphoneAudioSourceId, liveViewAudio, recordAudio, speakerDeviceId, null, null, null, null, null)
        {
        }

        [DataMember]
        public IDictionary<QualityLevel, CameraMediaProfileDto> MediaProfiles { get; }

        [DataMember]
        public int? MicrophoneAuxDeviceId { get; }

        [DataMember]
        public bool LiveViewAudio { get; }

        [DataMember]
        public bool RecordAudio { get; }

        /// <summary>
        /// SpeakerDeviceId and VideoAnalytics have public setters and can still be changed after
        /// construction; the four properties above have no setter at all.
        /// </summary>
        [DataMember]
        public int? SpeakerDeviceId { get; set; }

        [DataMember]
        public VideoAnalyticsDto VideoAnalytics { get; set; }

        [DataMember]
        public System.Guid ServerId { get; private set; }

        [DataMember]
        public int? MicrophoneAudioSourceId { get; private set; }

        [DataMember]
        public FfmpegStreamingConfigurationDto FfmpegStreamingConfiguration { get; private set; }

        [DataMember]
        public LiveViewSettingsDto LiveViewSettings { get; private set; }

        [DataMember]
        public SelectedInternalSpeakerDevice SelectedInternalSpeakerDevice { get; private set; }

        [DataMember]
        public IReadOnlyList<int> AamSpeakerIds { get; private set; }
    }
}
