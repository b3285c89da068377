/*
 * Holds a fixed snapshot of a camera's media profile settings: the high, medium and low video
 * profiles, the live-view audio, recording audio and video analytics flags, and optional
 * microphone and speaker device ids. One constructor reads everything from a configurations DTO,
 * and the other takes each value separately. A missing camera profile leaves its video profile
 * null instead of failing.
 */
using Telvonex.Core.Contracts;

using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
    internal class MediaProfileConfigurationState
    {
        public MediaProfileConfigurationState(MediaProfileConfigurationsDto dto, int? microphoneDeviceId, int? speakerDeviceId)
        {
            // The DTO must be present, because every value below is read from it.
            Parameter.RequiresNotNull(dto);

            VideoProfileHigh = dto.HighCameraMediaProfileDto?.VideoProfile;
            VideoProfileMedium = dto.MediumCameraMediaProfileDto?.VideoProfile;
            VideoProfileLow = dto.LowCameraMediaProfileDto?.VideoProfile;
            HasAudioLiveView = dto.LiveViewAudio;
            HasAudioRecordings = dto.RecordAudio;
            // The profile DTOs are read with null checks, but VideoAnalytics is read directly, so
            // it must be set on the DTO.
            HasVideoAnalytics = dto.VideoAnalytics.IsEnabled;
            MicrophoneDeviceId = microphoneDeviceId;
            SpeakerDeviceId = speakerDeviceId;
        }

        /// <summary>
        /// There is no guard here, so any profile argument may be null and then yields a null video
        /// profile.
        /// </summary>
        public MediaProfileConfigurationState(CameraMediaProfileDto highProfile, CameraMediaProfileDto mediumProfile, CameraMediaProfileDto lowProfile,
                                              bool hasAudioLiveView, bool hasAudioRecordings, bool hasVideoAnalytics,
                                              int? microphoneDeviceId, int? speakerDeviceId)
        {
            VideoProfileHigh = highProfile?.VideoProfile;
            VideoProfileMedium = mediumProfile?.VideoProfile;
            VideoProfileLow = lowProfile?.VideoProfile;
            HasAudioLiveView = hasAudioLiveView;
            HasAudioRecordings = hasAudioRecordings;
            HasVideoAnalytics = hasVideoAnalytics;
            MicrophoneDeviceId = microphoneDeviceId;
            SpeakerDeviceId = speakerDeviceId;
        }

        /// <summary>
        /// These are null when the matching camera profile was absent when the state was built.
        /// </summary>
        public VideoProfileDto VideoProfileHigh { get; }
        public VideoProfileDto VideoProfileMedium { get; }
        public VideoProfileDto VideoProfileLow { get; }
        public bool HasAudioLiveView { get; }
        public bool HasAudioRecordings { get; }
        public bool HasVideoAnalytics { get; }
        public int? MicrophoneDeviceId { get; }
        public int? SpeakerDeviceId { get; }
    }
}
