/*
 * Carries the media profile set of one camera across the remote API: its name and enabled state, a
 * high, medium and low profile, the default recording quality and the audio settings. Every value
 * except ServerId is fixed by the constructor through private setters; ServerId has a public
 * setter and is filled in after construction.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class CameraMediaProfilesDto
    {
        public CameraMediaProfilesDto(int cameraId,
            string cameraName,
            bool isCameraEnabled,
            CameraMediaProfileDto highProfile,
            CameraMediaProfileDto mediumProfile,
            CameraMediaProfileDto lowProfile,
            QualityLevel defaultRecordingQuality,
            int? externalAudioDevice, 
            bool liveViewAudio,
            bool recordAudio)
        {
            // No argument is checked, so null profiles and any ids are stored exactly as passed.
            CameraId = cameraId;
            CameraName = cameraName;
            IsCameraEnabled = isCameraEnabled;
            HighProfile = highProfile;
            MediumProfile = mediumProfile;
            LowProfile = lowProfile;
            DefaultRecordingQuality = defaultRecordingQuality;
            ExternalAudioDevice = externalAudioDevice; 
            LiveViewAudio = liveViewAudio; 
            RecordAudio = recordAudio;
        }

        [DataMember]
        public int CameraId { get; private set; }

        // The camera's server, as the client's stored resolutions match profiles to cameras.
        [DataMember]
        public System.Guid ServerId { get; set; }

        [DataMember]
        public string CameraName { get; private set; }

        [DataMember]
        public bool IsCameraEnabled { get; private set; }

        [DataMember]
        public CameraMediaProfileDto HighProfile { get; private set; }

        [DataMember]
        public CameraMediaProfileDto MediumProfile { get; private set; }

        [DataMember]
        public CameraMediaProfileDto LowProfile { get; private set; }

        [DataMember]
        public QualityLevel DefaultRecordingQuality { get; private set; }

        [DataMember]
        public int? ExternalAudioDevice { get; private set; }

        [DataMember] 
        public bool LiveViewAudio { get; private set; }

        [DataMember] 
        public bool RecordAudio { get; private set; }
    }
}
