/*
 * Bundles what a client needs to edit a camera's media profiles: identity, audio devices, video
 * and audio capabilities, the three quality profiles, audio flags and analytics. The constructor
 * first checks each profile's video encoder token against the keys of videoCapabilities. An
 * unknown token is replaced in a copy by the first key, with a warning and a debug dump logged,
 * and only then are the properties set. Constructor values have private setters, while the
 * remaining properties are public and are filled in by the caller after construction.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class MediaProfileConfigurationsDto : Dto
    {
        public MediaProfileConfigurationsDto(int cameraId,
            string cameraName, 
            string deviceModel,
            int? microphoneDeviceId, 
            int? speakerDeviceId, 
            VideoCapabilitiesDto videoCapabilities,
            AudioCapabilitiesDto audioCapabilities,
            CameraMediaProfileDto highCameraMediaProfileDto,
            CameraMediaProfileDto mediumCameraMediaProfileDto,
            CameraMediaProfileDto lowCameraMediaProfileDto,
            bool liveViewAudio,
            bool recordAudio,
            VideoAnalyticsDto videoAnalytics)
        {
            // Runs before the fields are set, so the stored profiles always name a token present
            // in videoCapabilities, unless a profile, its token or videoCapabilities is null, or videoCapabilities is empty.
            EnsureVideoEncoderTokenExists(videoCapabilities?.VideoEncoderCapabilities, ref highCameraMediaProfileDto, ref mediumCameraMediaProfileDto, ref lowCameraMediaProfileDto);


            CameraId = cameraId;
            CameraName = cameraName;
            DeviceModel = deviceModel;
            MicrophoneDeviceId = microphoneDeviceId;
            SpeakerDeviceId = speakerDeviceId;
            VideoCapabilities = videoCapabilities;
            AudioCapabilities = audioCapabilities;
            HighCameraMediaProfileDto = highCameraMediaProfileDto;
            MediumCameraMediaProfileDto = mediumCameraMediaProfileDto;
            LowCameraMediaProfileDto = lowCameraMediaProfileDto;
            LiveViewAudio = liveViewAudio;
            RecordAudio = recordAudio;
            VideoAnalytics = videoAnalytics;

        }

        [DataMember]
        public int CameraId { get; private set; }

        [DataMember]
        public string CameraName { get; private set; }
        
        [DataMember]
        public string DeviceModel { get; private set; }

        [DataMember]
        public int? MicrophoneDeviceId { get; private set; }

        [DataMember]
        public int? SpeakerDeviceId { get; private set; }
        [DataMember]
        public VideoCapabilitiesDto VideoCapabilities { get; private set; }

        [DataMember]
        public AudioCapabilitiesDto AudioCapabilities { get; private set; }

        [DataMember]
        public CameraMediaProfileDto HighCameraMediaProfileDto { get; private set; }

        [DataMember]
        public CameraMediaProfileDto MediumCameraMediaProfileDto { get; private set; }


        [DataMember]
        public CameraMediaProfileDto LowCameraMediaProfileDto { get; private set; }

        [DataMember]
        public bool LiveViewAudio { get; private set; }

        [DataMember]
        public bool RecordAudio { get; private set; }

        [DataMember]
        public VideoAnalyticsDto VideoAnalytics { get; private set; }

        /// <summary>
        /// The audio source of the microphone device; null for the device's only or default one.
        /// </summary>
        [DataMember]
        public int? MicrophoneAudioSource { get; set; }

        [DataMember]
        public SelectedInternalSpeakerDevice SelectedInternalSpeakerDevice { get; set; }

        /// <summary>
        /// The Audio Manager targets the camera's audio is sent to; null when none were set.
        /// </summary>
        [DataMember]
        public IReadOnlyList<int> AamSpeakerIds { get; set; }

        [DataMember]
        public bool RecordingExternalAudioIsSupported { get; set; }

        [DataMember]
        public bool HasVideoAnalytics { get; set; }

        [DataMember]
        public bool HasPtzAutotracking { get; set; }

        /// <summary>
        /// True when the camera has more than one video encoder, so one has to be chosen per profile.
        /// </summary>
        [DataMember]
        public bool NeedVideoEncoder { get; set; }

        [DataMember]
        public AverageBitrateValuesDto AverageBitrateValues { get; set; }

        [DataMember]
        public LiveViewSettingsDto LiveViewSettingsDto { get; set; }

        [DataMember]
        public FfmpegStreamingConfigurationDto FfmpegStreamingConfigurationDto { get; set; }

        
        /// <summary>
        /// Applies the single-profile check to high, medium and low in that order; each ref is
        /// reassigned on its own, so one unknown token does not affect the other two profiles.
        /// </summary>
        private static void EnsureVideoEncoderTokenExists(IDictionary<string,VideoEncoderCapabilitiesDto> videoCapabilities,
            ref CameraMediaProfileDto highCameraMediaProfileDto, 
            ref CameraMediaProfileDto mediumCameraMediaProfileDto,
            ref CameraMediaProfileDto lowCameraMediaProfileDto)
        {
            EnsureVideoEncoderTokenExists(ref highCameraMediaProfileDto,videoCapabilities);
            EnsureVideoEncoderTokenExists(ref mediumCameraMediaProfileDto,videoCapabilities);
            EnsureVideoEncoderTokenExists(ref lowCameraMediaProfileDto,videoCapabilities);
        }

        /// <summary>
        /// A profile whose token is not a key of videoCapabilities gets a copy with the first key
        /// put in, which is logged with its capabilities. A null profile, token or capability map, or an
        /// empty map, leaves it as it is.
        /// </summary>
        private static void EnsureVideoEncoderTokenExists(ref CameraMediaProfileDto cameraMediaProfileDto, IDictionary<string, VideoEncoderCapabilitiesDto> videoCapabilities)
        {
            // All four conditions are needed: the null checks guard the member accesses, and the
            // Count test keeps First from throwing on an empty map. Example: token "b" with keys
            // {"a"} enters and is replaced, while token "a" is left unchanged.
            if (cameraMediaProfileDto?.VideoEncoderToken != null && videoCapabilities != null && videoCapabilities.Count > 0 && !videoCapabilities.Keys.Contains(cameraMediaProfileDto.VideoEncoderToken))
            {
                // The warning lists the unknown token and every valid key, joined with commas.
                Log.Warn(
                    "'{0}' is not among the video encoder instance IDs from the camera capabilities: {1}",
                    cameraMediaProfileDto.VideoEncoderToken, string.Join(", ", videoCapabilities.Keys));
                // Which key comes first is up to the dictionary's enumeration order.
                var validVideoEncoderToken = videoCapabilities.Keys.First();
                // With returns a new profile, so the caller's original object keeps its old token;
                // only the ref variable, and through it the stored property, gets the new one.
                cameraMediaProfileDto = cameraMediaProfileDto.With(videoEncoderToken: validVideoEncoderToken);
                // Logged after the swap, so the capabilities text looks up the new token, which is
                // a key of the map, and its indexer cannot miss.
                Log.Debug(GetMediaProfileText(cameraMediaProfileDto) + System.Environment.NewLine + GetCapabilitiesText(videoCapabilities,validVideoEncoderToken));
            }
        }

        /// <summary>
        /// Builds a multi-line text: the encoder's name, then one line per supported encoding with
        /// its capabilities, which appear through VideoEncodingCapabilitiesDto.ToString. The token
        /// must be a key of the map, because the indexer is used at every step.
        /// </summary>
        private static string GetCapabilitiesText(IDictionary<string,VideoEncoderCapabilitiesDto> videoCapabilities, string videoEncoderToken)
        {
            var text = string.Format(CultureInfo.InvariantCulture,
                "Video capabilities:" + System.Environment.NewLine + "Name: {0}",
                videoCapabilities[videoEncoderToken].VideoEncoderName);

            // Iterates the encoding keys and looks each one up again, so the lines follow the
            // inner dictionary's enumeration order.
            foreach (var encodingDto in videoCapabilities[videoEncoderToken].VideoEncodingCapabilities.Keys)
            {
                text += System.Environment.NewLine;
                text += string.Format(CultureInfo.InvariantCulture, "Encoding: {0}", encodingDto);
                text += string.Format(CultureInfo.InvariantCulture, "Capabilities: {0}",
                    videoCapabilities[videoEncoderToken].VideoEncodingCapabilities[encodingDto]);

            }

            return text;
        }

        /// <summary>
        /// Formats compression, encoding, frame rate and resolution of the profile's video profile
        /// on four lines with invariant culture. The resolution prints through its ToString, for
        /// example "1920x1080" or "CIF". VideoProfile must not be null.
        /// </summary>
        private static string GetMediaProfileText(CameraMediaProfileDto cameraMediaProfileDto)
        {
            var template = "Media profile:" + System.Environment.NewLine + "Compression {0}" + System.Environment.NewLine +
                           "Encoding {1}" + System.Environment.NewLine + "FrameRate {2}" + System.Environment.NewLine + "Resolution {3}";
            return string.Format(CultureInfo.InvariantCulture,template,
                cameraMediaProfileDto.VideoProfile.Compression,
                cameraMediaProfileDto.VideoProfile.Encoding,
                cameraMediaProfileDto.VideoProfile.FrameRate,
                cameraMediaProfileDto.VideoProfile.Resolution);
        }
    }
}
