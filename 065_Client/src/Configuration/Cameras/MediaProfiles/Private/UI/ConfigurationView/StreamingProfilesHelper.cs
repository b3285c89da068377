/*
 * Turns the streaming-profile editor's state into camera media profile updates, and answers the
 * editor's capability queries. The query methods walk each configuration's VideoCapabilities, a
 * dictionary keyed by encoder token whose values hold encoding-to-capability dictionaries. Each
 * query can be narrowed by a selected token and a selected format display string.
 * CreateMediaProfileUpdateDto first checks the microphone choice and sets overlay flags on the
 * three levels. It then calls CreateNewCameraMediaProfileDto for each level that exists, which
 * resolves encoder token, format, resolution and frame rate in that order. Each of those steps
 * falls back to the current profile's value when the selection is not offered. Audio, analytics,
 * FFmpeg and live-view settings come from the old configuration, and a null new value generally
 * means "keep".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Common.Cameras.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
    /// <summary>
    /// Has no fields, so every method works only on its arguments and the objects they reference.
    /// </summary>
    static class StreamingProfilesHelper
    {
        /// <summary>
        /// Maps the three profile types to resource strings; any other enum value throws
        /// ArgumentOutOfRangeException rather than returning a default label.
        /// </summary>
        public static string ToLocalizedMediaProfileName(MediaProfileType mediaProfileType)
        {
            switch (mediaProfileType)
            {
                case MediaProfileType.High: return Properties.Resources.MediaProfile_High;
                case MediaProfileType.Medium: return Properties.Resources.MediaProfile_Medium;
                case MediaProfileType.Low: return Properties.Resources.MediaProfile_Low;
                default: throw new ArgumentOutOfRangeException(nameof(mediaProfileType));
            }
        }

        /// <summary>
        /// Creates a new camera media profile based on the modified settings.
        /// </summary>
        public static CameraMediaProfileDto CreateNewCameraMediaProfileDto(MediaProfileConfigurationsDto mediaProfileConfigurationsDto, CameraMediaProfileDto cameraMediaProfileDto, MediaProfileControlViewModel mediaProfileControlViewModel)
        {
            // A null argument yields null instead of throwing, and CreateMediaProfileUpdateDto
            // stores such a null as the value for that quality level.
            if (mediaProfileConfigurationsDto == null ||
                cameraMediaProfileDto == null ||
                mediaProfileControlViewModel == null)
            {
                 return null;
            }

            // The token is resolved first because the format, resolution and frame-rate lookups
            // below are all keyed by it; a token missing from the capabilities falls back to the
            // profile's current token.
            var newVideoEncoderToken = GetNewVideoEncoderToken(
                mediaProfileConfigurationsDto,
                cameraMediaProfileDto,
                mediaProfileControlViewModel.SelectedVideoEncoder.VideoEncoderToken);
            // The format is looked up under the already resolved token, so a fallback token also
            // changes which encodings are searched.
            var newVideoEncodingFormatDto = GetNewVideoFormatDto(
                mediaProfileConfigurationsDto,
                cameraMediaProfileDto,
                newVideoEncoderToken,
                mediaProfileControlViewModel.SelectedVideoFormat);
            var newVideoEncodingResolutionDto = GetNewVideoResolutionDto(
                mediaProfileConfigurationsDto,
                cameraMediaProfileDto,
                newVideoEncoderToken,
                newVideoEncodingFormatDto,
                mediaProfileControlViewModel.SelectedVideoResolution);
            // When no resolution is produced, both format and token are reverted to the profile's
            // current values so that the saved encoder and encoding stay a matching pair.
            if (newVideoEncodingResolutionDto == null)
            {
                //failed to find a resolution for the selected video encoder and format
                //so we use the encoder and format from current setting instead  
                newVideoEncodingFormatDto = cameraMediaProfileDto.VideoProfile.Encoding;
                newVideoEncoderToken = cameraMediaProfileDto.VideoEncoderToken;
            }

            // Runs after the possible revert so the frame-rate ceiling is read for the token and
            // format that will actually be saved.
            var newFrameRateSetting = GetNewFrameRate(mediaProfileConfigurationsDto,
                                                      cameraMediaProfileDto,
                                                      newVideoEncoderToken,
                                                      newVideoEncodingFormatDto,
                                                      mediaProfileControlViewModel.FrameRate);

            // A negative compression from the view model means "not set" and keeps the current
            // value; for example -1 keeps the profile's compression, while 0 is taken as a real
            // setting.
            var newCompression = mediaProfileControlViewModel.Compression < 0
                ? cameraMediaProfileDto.VideoProfile.Compression
                : mediaProfileControlViewModel.Compression;
            // Unknown strength keeps the profile's current strength rather than writing Unknown to
            // the camera.
            var newZipStreamStrength = mediaProfileControlViewModel.SelectedZipStreamStrength ==
                                       ZipStreamStrength.Unknown // (If optimized for storage is not used)
                ? cameraMediaProfileDto.VideoProfile.ZipStreamStrength
                : mediaProfileControlViewModel.SelectedZipStreamStrength;
            var newVideoRemovableOverlayMode = GetRemovableOverlayMode(mediaProfileControlViewModel, cameraMediaProfileDto);
            // The storage-optimisation flag becomes a profile name, which is used only when the
            // camera lists it and it is not Unknown; otherwise the current profile name is kept.
            var newZipStreamProfileName = IsValidZipStreamProfile(
                mediaProfileControlViewModel.IsOptimizedForStorage.ToZipStreamProfileNameFromBool(),
                mediaProfileConfigurationsDto.VideoCapabilities.SupportedZipStreamProfileNames)
                ? mediaProfileControlViewModel.IsOptimizedForStorage.ToZipStreamProfileNameFromBool()
                : cameraMediaProfileDto.VideoProfile.ZipstreamProfileName;

            // Null stream parameters keep the current ones.
            var newStreamParameters = mediaProfileControlViewModel.StreamParameters ?? cameraMediaProfileDto.StreamParameters;

            // Id, version and camera id are copied from the current profile so the result replaces
            // that profile rather than describing a new one.
            return new CameraMediaProfileDto(
                cameraMediaProfileDto.MediaProfileId,
                cameraMediaProfileDto.MediaProfileVersion,
                cameraMediaProfileDto.CameraId,
                new VideoProfileDto(
                    newVideoEncodingFormatDto,
                    newFrameRateSetting,
                    newVideoEncodingResolutionDto.ToImageResolutionDto(),
                    newCompression,
                    newZipStreamStrength,
                    newZipStreamProfileName,
                    newVideoRemovableOverlayMode),
                newVideoEncoderToken,
                newStreamParameters);
        }

        /// <summary>
        /// Gathers encoding capabilities across configurations. An empty or null token means every
        /// encoder of each configuration; otherwise only the encoder with that token is used. The
        /// format filter is applied per encoder by the overload below, and duplicates are kept.
        /// </summary>
        public static IEnumerable<VideoEncodingCapabilitiesDto> GetVideoFormatCapabilities(
            IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos,
            string selectedVideoEncoderToken,
            string selectedVideoFormat)
        {
            var videoFormatCapabilities = new List<VideoEncodingCapabilitiesDto>();

            foreach (var profileConfigurationDto in mediaProfileConfigurationsDtos)
            {
                // A configuration without VideoCapabilities ends the scan and returns what was
                // gathered so far; for [A, B without capabilities, C] only A's results come back
                // and C is never read.
                if (profileConfigurationDto.VideoCapabilities == null)
                {
                    return videoFormatCapabilities;
                }

                if (!string.IsNullOrEmpty(selectedVideoEncoderToken))
                {
                    if (profileConfigurationDto.VideoCapabilities.VideoEncoderCapabilities.TryGetValue(selectedVideoEncoderToken, out var encoderCapability))
                    {
                        videoFormatCapabilities.AddRange(GetVideoFormatCapabilities(encoderCapability, selectedVideoFormat));
                    }
                }
                else
                {
                    foreach (var videoEncoderCapabilities in profileConfigurationDto.VideoCapabilities.VideoEncoderCapabilities.Values)
                    {
                        videoFormatCapabilities.AddRange(GetVideoFormatCapabilities(videoEncoderCapabilities, selectedVideoFormat));
                    }
                }
            }

            return videoFormatCapabilities;
        }


        /// <summary>
        /// Filters one encoder's encoding dictionary by display string. An empty or null format
        /// returns every capability, an unmatched format returns an empty list, and a missing
        /// dictionary also returns an empty list.
        /// </summary>
        public static IEnumerable<VideoEncodingCapabilitiesDto> GetVideoFormatCapabilities(
            VideoEncoderCapabilitiesDto encoderCapabilitiesDto,
            string selectedVideoFormat)
        {
            var videoFormats = new List<VideoEncodingCapabilitiesDto>();

            if (encoderCapabilitiesDto.VideoEncodingCapabilities == null)
            {
                return videoFormats;
            }

            if (!string.IsNullOrEmpty(selectedVideoFormat))
            {
                if (encoderCapabilitiesDto.VideoEncodingCapabilities.Keys.Contains(videoFormat => videoFormat.ToDisplayString() == selectedVideoFormat))
                {
                    // If several encodings share the same display string, only the first key found
                    // is used.
                    var videoEncodingDto = encoderCapabilitiesDto.VideoEncodingCapabilities.Keys.First(k => k.ToDisplayString() == selectedVideoFormat);
                    if (encoderCapabilitiesDto.VideoEncodingCapabilities.TryGetValue(videoEncodingDto, out var videoEncodingCapabilitiesDto))
                    {
                        videoFormats.Add(videoEncodingCapabilitiesDto);
                    }
                }
            }
            else
            {
                videoFormats.AddRange(encoderCapabilitiesDto.VideoEncodingCapabilities.Values);
            }

            return videoFormats;
        }

        /// <summary>
        /// Follows the same traversal and early stop as GetVideoFormatCapabilities, but flattens
        /// each capability's resolutions into ImageResolution values; the same resolution from
        /// different encoders or formats appears more than once.
        /// </summary>
        public static IReadOnlyList<ImageResolution> GetVideoResolutions(
            IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos,
            string selectedVideoEncoderToken,
            string selectedVideoFormat)
        {
            var videoResolutions = new List<ImageResolution>();

            foreach (var profileConfigurationDto in mediaProfileConfigurationsDtos)
            {
                // Stops at the first configuration without capabilities, exactly like the format
                // query, so later configurations contribute nothing.
                if (profileConfigurationDto.VideoCapabilities == null)
                {
                    return videoResolutions;
                }

                if (!string.IsNullOrEmpty(selectedVideoEncoderToken))
                {
                    if (profileConfigurationDto.VideoCapabilities.VideoEncoderCapabilities.TryGetValue(selectedVideoEncoderToken, out var encoderCapability))
                    {
                        foreach (var videoFormat in GetVideoFormatCapabilities(encoderCapability, selectedVideoFormat)
                            .Select(f => f.Resolutions.Select(Converter.ToImageResolution)))
                        {
                            videoResolutions.AddRange(videoFormat);
                        }
                    }
                }
                else
                {
                    foreach (var profileMediaConfigurationDto in profileConfigurationDto.VideoCapabilities.VideoEncoderCapabilities.Values)
                    {
                        foreach (var videoFormat in GetVideoFormatCapabilities(profileMediaConfigurationDto, selectedVideoFormat)
                            .Select(f => f.Resolutions.Select(Converter.ToImageResolution)))
                        {
                            videoResolutions.AddRange(videoFormat);
                        }
                    }
                }
            }
                
            return videoResolutions;
        }

        /// <summary>
        /// Returns the display strings of GetVideoEncodings as a materialised list. Encodings
        /// offered by several encoders appear once per encoder.
        /// </summary>
        public static IEnumerable<string> GetVideoFormats(IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos, 
                                                          string selectedVideoEncoderToken,
                                                          MediaProfileType type)
        {
            return GetVideoEncodings(mediaProfileConfigurationsDtos, selectedVideoEncoderToken, type).Select(encoding => encoding.ToDisplayString()).ToList();
        }

        /// <summary>
        /// Collects encoding keys only, with no format filter. The profile type is consulted only
        /// when no token is selected and the configuration reports that it does not need a video
        /// encoder.
        /// </summary>
        public static IEnumerable<VideoEncodingDto> GetVideoEncodings(
            IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos,
            string selectedVideoEncoderToken, MediaProfileType type)
        {
            var videoEncodings = new List<VideoEncodingDto>();

            foreach (var profileConfigurationsDto in mediaProfileConfigurationsDtos)
            {
                // Same early stop as the other queries: a configuration without capabilities
                // returns the encodings gathered from earlier configurations.
                if (profileConfigurationsDto.VideoCapabilities == null)
                {
                    return videoEncodings;
                }
                
                if (!string.IsNullOrEmpty(selectedVideoEncoderToken))
                {
                    if (profileConfigurationsDto.VideoCapabilities.VideoEncoderCapabilities.TryGetValue(selectedVideoEncoderToken, out var encoderCapability))
                    {
                        videoEncodings.AddRange(encoderCapability.VideoEncodingCapabilities.Keys);
                    }
                }
                else
                {
                    // With no selected token and an encoder still needed, the encodings of every
                    // encoder are offered, because the codec is not yet known.
                    if (profileConfigurationsDto.NeedVideoEncoder)
                    {
                        // Find all available encoders (we don't know which codec the user wants)
                        foreach (var encoderCapability in profileConfigurationsDto.VideoCapabilities.VideoEncoderCapabilities.Values)
                        {
                            videoEncodings.AddRange(encoderCapability.VideoEncodingCapabilities.Keys);
                        }
                    }
                    else
                    {
                        // When there is no encoder (multi-view) 
                        var cameraMediaProfileDto = GetCameraMediaProfileDto(profileConfigurationsDto, type);
                        // The profile of the requested quality supplies the encoder token here; a
                        // missing profile or a token not in the capabilities adds nothing for this
                        // configuration.
                        if (cameraMediaProfileDto != null &&
                            profileConfigurationsDto.VideoCapabilities.VideoEncoderCapabilities.TryGetValue(
                                cameraMediaProfileDto.VideoEncoderToken, out var encoderCapability))
                        {
                            videoEncodings.AddRange(encoderCapability.VideoEncodingCapabilities.Keys);
                        }
                    }
                }
            }
                
            return videoEncodings;
        }

        /// <summary>
        /// Unlike the other queries, a configuration without capabilities is skipped instead of
        /// ending the loop, so later configurations still contribute.
        /// </summary>
        public static IEnumerable<VideoEncoderCapabilitiesDto> GetVideoEncoders(IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos)
        {
            var videoEncoders = new List<VideoEncoderCapabilitiesDto>();
            foreach (var profileConfigurationsDto in mediaProfileConfigurationsDtos)
            {
                if (profileConfigurationsDto.VideoCapabilities?.VideoEncoderCapabilities.Values != null)
                {
                    videoEncoders.AddRange(profileConfigurationsDto.VideoCapabilities.VideoEncoderCapabilities.Values);
                }
            }
            return videoEncoders;
        }

        /// <summary>
        /// Compares only the fields the editor edits directly: token, format display string, frame
        /// rate, resolution and compression. Zip-stream settings, overlay mode and stream
        /// parameters are not compared.
        /// </summary>
        public static bool IsSameMediaProfile(CameraMediaProfileDto cameraMediaProfile,
                                              MediaProfileControlViewModel mediaProfileViewModel)
        {
            // A profile that is null or has no VideoProfile counts as the same only when there is
            // also no view model.
            if (cameraMediaProfile?.VideoProfile == null)
            {
                return mediaProfileViewModel == null;
            }

            if (mediaProfileViewModel == null)
            {
                return false;
            }

            return
                mediaProfileViewModel.SelectedVideoEncoder.VideoEncoderToken == cameraMediaProfile.VideoEncoderToken &&
                mediaProfileViewModel.SelectedVideoFormat == cameraMediaProfile.VideoProfile.Encoding.ToDisplayString() &&
                mediaProfileViewModel.FrameRate == cameraMediaProfile.VideoProfile.FrameRate &&
                mediaProfileViewModel.SelectedVideoResolution.Equals(cameraMediaProfile.VideoProfile.Resolution.ToImageResolution()) &&
                mediaProfileViewModel.Compression == cameraMediaProfile.VideoProfile.Compression;
        }

        /// <summary>
        /// Create a new media profile update dto based on changes from the original configuration
        /// </summary>
        public static MediaProfileUpdateDto CreateMediaProfileUpdateDto(
            MediaProfileConfigurationsDto oldConfiguration,
            CameraModel camera,
            MediaProfileConfigurationState newConfiguration,
            IReadOnlyList<int> aamSpeakerIds = null)
        {
            // Preconditions: the old configuration carries audio capabilities, and the new one
            // holds concrete microphone, speaker and usage choices rather than the "keep current"
            // placeholders; IsValidMicrophoneAndUsage asserts the same.
            Asserter.Requires(oldConfiguration.AudioCapabilities != null);
            Asserter.Requires(newConfiguration.MicrophoneSource != null);
            Asserter.Requires(newConfiguration.SpeakerSource != null);
            Asserter.Requires(newConfiguration.MicrophoneSource.Id != AudioSourceViewModel.KeepAudioSettingsId);
            Asserter.Requires(newConfiguration.SpeakerSource.Id != AudioSourceViewModel.KeepAudioSettingsId);
            Asserter.Requires(newConfiguration.MicrophoneUsage != MicrophoneUsageType.KeepCurrentSettings);

            // An invalid microphone and usage pair is not rejected. Instead, the microphone
            // selection is rebuilt from the old configuration's live-view and record flags, and
            // the result is logged.
            if (!IsValidMicrophoneAndUsage(
                camera,
                newConfiguration.MicrophoneSource,
                newConfiguration.MicrophoneUsage,
                oldConfiguration.AudioCapabilities.HasCameraMicrophone,
                oldConfiguration.RecordingExternalAudioIsSupported))
            {
                Log.Warn($"The new microphone and microphone usage settings are not valid for {camera}. " +
                    "The old microphone and microphone usage settings are used instead");
                
                var oldMicrophoneUsage = StreamingProfilesAudioHelper.LiveViewAndRecordingsToMicrophoneUsage(
                    oldConfiguration.LiveViewAudio,
                    oldConfiguration.RecordAudio);
                // When the old usage is not None, the old device id and audio source are used,
                // with -1 where they are missing; when the old usage is None, both are set to -2.
                var oldMicrophoneDeviceId = oldMicrophoneUsage != MicrophoneUsageType.None ? oldConfiguration.MicrophoneDeviceId ?? -1 : -2;
                var microphoneAudioSource = oldMicrophoneUsage != MicrophoneUsageType.None ? oldConfiguration.MicrophoneAudioSource ?? -1 : -2;

                newConfiguration = newConfiguration.With(
                    microphoneSource: new AudioSourceViewModel(
                        oldMicrophoneDeviceId,
                        oldMicrophoneDeviceId,
                        string.Empty,
                        false,
                        camera.ServerId,
                        null,
                        microphoneAudioSource,
                        null,
                        null,
                        null),
                    microphoneUsageType: oldMicrophoneUsage);
            }

            // The flags are written on all three level view models before the profiles are built.
            // An unsupported camera therefore gets Off on every level, and otherwise the single
            // global setting applies to every level. This mutates the passed level objects in
            // place.
            if (!camera.Capabilities.SupportsRemovableOverlays)
            {
                newConfiguration.High.RemovableOverlay = false;
                newConfiguration.Medium.RemovableOverlay = false;
                newConfiguration.Low.RemovableOverlay = false;
            }
            else
            {
                // We always set all levels
                newConfiguration.High.RemovableOverlay = newConfiguration.IsRemovableOverlaysEnabled;
                newConfiguration.Medium.RemovableOverlay = newConfiguration.IsRemovableOverlaysEnabled;
                newConfiguration.Low.RemovableOverlay = newConfiguration.IsRemovableOverlaysEnabled;
            }

            // Compile new camera media profiles
            var newCameraMediaProfiles = new Dictionary<QualityLevel, CameraMediaProfileDto>();
            // Only quality levels that exist in the old configuration get an entry, so the
            // dictionary can hold fewer than three profiles.
            if (oldConfiguration.HighCameraMediaProfileDto != null)
            {
                newCameraMediaProfiles.Add(
                    QualityLevel.High,
                    CreateNewCameraMediaProfileDto(
                        oldConfiguration,
                        oldConfiguration.HighCameraMediaProfileDto,
                        newConfiguration.High));
            }

            if (oldConfiguration.MediumCameraMediaProfileDto != null)
            {
                newCameraMediaProfiles.Add(
                    QualityLevel.Medium,
                    CreateNewCameraMediaProfileDto(
                        oldConfiguration,
                        oldConfiguration.MediumCameraMediaProfileDto,
                        newConfiguration.Medium));
            }

            if (oldConfiguration.LowCameraMediaProfileDto != null)
            {
                newCameraMediaProfiles.Add(
                    QualityLevel.Low,
                    CreateNewCameraMediaProfileDto(
                        oldConfiguration,
                        oldConfiguration.LowCameraMediaProfileDto,
                        newConfiguration.Low));
            }

            // Compile new video analytics setting
            var includeVideoAnalytics = (newConfiguration.IncludeVideoAnalytics ?? oldConfiguration.VideoAnalytics.IsEnabled) && oldConfiguration.HasVideoAnalytics;
            // A null new choice keeps the old enabled flag, and the result is forced false when
            // the camera has no video analytics. For example, new null, old true and no analytics
            // gives false. The old version number is reused.
            var videoAnalytics = new VideoAnalyticsDto(oldConfiguration.CameraId, oldConfiguration.VideoAnalytics.Version, includeVideoAnalytics);

            // Compile new Ffmpeg streaming configuration
            var useFfmpegStreaming = newConfiguration.UseFfmpegRtspClient ?? (oldConfiguration.FfmpegStreamingConfigurationDto?.IsEnabled ?? false);
            // FFmpeg settings are produced only when the old configuration had them. The flag is
            // taken from the new value, else from the old configuration, else false.
            var ffmpegStreamingConfiguration = oldConfiguration.FfmpegStreamingConfigurationDto == null ? null : new FfmpegStreamingConfigurationDto(
                oldConfiguration.CameraId, 
                useFfmpegStreaming, 
                oldConfiguration.FfmpegStreamingConfigurationDto.Version);

            // Compile new microphone/speaker device ids and audio source ids
            var microphoneDeviceId = camera.IsDoorStation ? oldConfiguration.MicrophoneDeviceId : StreamingProfilesAudioHelper.GetMicrophoneDeviceId(
                newConfiguration.MicrophoneSource,
                oldConfiguration,
                camera.Device);
            // Door stations keep their old microphone device and audio source; other cameras
            // derive both from the chosen source via StreamingProfilesAudioHelper.
            var microphoneAudioSourceId = camera.IsDoorStation ? oldConfiguration.MicrophoneAudioSource : StreamingProfilesAudioHelper.GetMicrophoneAudioSource(
                newConfiguration.MicrophoneSource,
                oldConfiguration,
                camera.Device);
            // Any non-empty speaker id list clears the single speaker device id; a null or empty
            // list falls through to the door-station or derived value.
            var speakerDeviceId = aamSpeakerIds is { Count: > 0 } ? null : camera.IsDoorStation ? oldConfiguration.SpeakerDeviceId : 
                    StreamingProfilesAudioHelper.GetSpeakerDeviceId(
                        newConfiguration.SpeakerSource,
                        oldConfiguration,
                        camera.Device);

            // Compile new live view audio and record audio
            var liveViewAudio = camera.IsDoorStation ? StreamingProfilesAudioHelper.GetNewLiveViewAudio(
                oldConfiguration,
                newConfiguration.MicrophoneUsage,
                newConfiguration.MicrophoneSource) : StreamingProfilesAudioHelper.IsAudioSelected(newConfiguration.MicrophoneSource) && StreamingProfilesAudioHelper.GetNewLiveViewAudio(
                    oldConfiguration,
                    newConfiguration.MicrophoneUsage,
                    newConfiguration.MicrophoneSource);
            // For cameras other than door stations, live-view and record audio are false whenever
            // no audio source is selected, and the helper is then not called. Door stations skip
            // that check and go straight to the helper.
            var recordAudio = camera.IsDoorStation ? StreamingProfilesAudioHelper.GetNewRecordAudio(
                oldConfiguration,
                newConfiguration.MicrophoneUsage,
                newConfiguration.MicrophoneSource) : StreamingProfilesAudioHelper.IsAudioSelected(newConfiguration.MicrophoneSource) && StreamingProfilesAudioHelper.GetNewRecordAudio(
                    oldConfiguration,
                    newConfiguration.MicrophoneUsage,
                    newConfiguration.MicrophoneSource);

            // Compile new show autotracking zones and objects value
            var oldShowAutotrackingZones = oldConfiguration.LiveViewSettingsDto?.ShowAutotrackingZones == true;
            // A missing LiveViewSettingsDto reads as false for both old autotracking values.
            var oldShowAutotrackingObjects = oldConfiguration.LiveViewSettingsDto?.ShowAutotrackingObjects == true;
            // A new autotracking value is honoured only when the camera has PTZ autotracking;
            // otherwise, and when the new value is null, the old value is kept.
            var showAutotrackingZones = oldConfiguration.HasPtzAutotracking
                ? newConfiguration.ShowAutotrackingZones ?? oldShowAutotrackingZones
                : oldShowAutotrackingZones;
            var showAutotrackingObjects = oldConfiguration.HasPtzAutotracking
                ? newConfiguration.ShowAutotrackingObjects ?? oldShowAutotrackingObjects
                : oldShowAutotrackingObjects;

            // Live-view settings are sent only when the old configuration had them. A null buffer
            // duration becomes 0 rather than the old duration.
            var liveViewSettings = oldConfiguration.LiveViewSettingsDto != null
                ? new LiveViewSettingsDto(
                    oldConfiguration.CameraId,
                    oldConfiguration.LiveViewSettingsDto.Version,
                    showAutotrackingZones,
                    showAutotrackingObjects,
                    newConfiguration.BufferDuration ?? 0)
                : null;

            var internalSpeakerDevice = StreamingProfilesAudioHelper.GetInternalSpeakerDevice(
                newConfiguration.SpeakerSource,
                oldConfiguration,
                camera.Device);

            // The speaker id list is passed through unchanged next to the derived speaker device
            // id.
            return new MediaProfileUpdateDto(
                oldConfiguration.ServerId,
                newCameraMediaProfiles,
                microphoneDeviceId,
                microphoneAudioSourceId,
                liveViewAudio,
                recordAudio,
                speakerDeviceId,
                videoAnalytics,
                ffmpegStreamingConfiguration,
                liveViewSettings,
                internalSpeakerDevice,
                aamSpeakerIds
            );
        }

        /// <summary>
        /// Requires a non-null sequence with no null entries. For each configuration, the first
        /// existing profile in High, Medium, Low order must name an encoder token whose
        /// capabilities entry exists and is not null. Only that first profile is checked, and a
        /// configuration with no profiles fails because its token is null.
        /// </summary>
        public static bool IsConfigurationValid(IEnumerable<MediaProfileConfigurationsDto> configurationsDtos)
        {
            // All configuration dtos must be non-null
            if (configurationsDtos == null || !configurationsDtos.All(c => c != null))
            {
                return false;
            }

            // Any camera configuration dto that lacks an encoder token or references an encoder
            // that is missing in the capabilities list (VideoCapabilities.VideoEncoderCapabilities).
            var badVideoEncoderConfigurations = from configuration in configurationsDtos
                let mediaProfile = configuration.HighCameraMediaProfileDto ??
                                   configuration.MediumCameraMediaProfileDto ??
                                   configuration.LowCameraMediaProfileDto
                let encoderToken = mediaProfile?.VideoEncoderToken
                                   where string.IsNullOrEmpty(encoderToken) ||
                                         configuration.VideoCapabilities?.VideoEncoderCapabilities?.ContainsKey(encoderToken) != true ||
                                         configuration.VideoCapabilities.VideoEncoderCapabilities[encoderToken] == null
                                   select configuration;
            // Valid only when no configuration matched the bad-encoder filter; an empty sequence
            // is therefore valid.
            return !badVideoEncoderConfigurations.Any();
        }

        /// <summary>
        /// Selects the profile for a quality type; a level that does not exist yields null, and any
        /// other enum value throws.
        /// </summary>
        public static CameraMediaProfileDto GetCameraMediaProfileDto(MediaProfileConfigurationsDto mediaProfileConfigurationsDto, MediaProfileType type)
        {
            switch (type)
            {
                case MediaProfileType.High: return mediaProfileConfigurationsDto.HighCameraMediaProfileDto;
                case MediaProfileType.Medium: return mediaProfileConfigurationsDto.MediumCameraMediaProfileDto;
                case MediaProfileType.Low: return mediaProfileConfigurationsDto.LowCameraMediaProfileDto;
                default: throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
        
        /// <summary>
        /// Rules: no audio requires usage None. Built-in audio requires camera microphone support
        /// and a usage other than None. Any other source must be on the camera's server, and then
        /// any usage but None is allowed when external recording is supported; otherwise only
        /// LiveView is allowed.
        /// </summary>
        private static bool IsValidMicrophoneAndUsage(CameraModel camera, AudioSourceViewModel newConfigurationMicrophoneSource, MicrophoneUsageType newConfigurationMicrophoneUsage, bool builtInAudioIsSupported, bool recordingExternalAudioIsSupported)
        {
            Asserter.Requires(newConfigurationMicrophoneSource.Id != AudioSourceViewModel.KeepAudioSettingsId);
            Asserter.Requires(newConfigurationMicrophoneUsage != MicrophoneUsageType.KeepCurrentSettings);

            switch (newConfigurationMicrophoneSource.Id)
            {
                case AudioSourceViewModel.NoAudioId:
                    return newConfigurationMicrophoneUsage == MicrophoneUsageType.None;
                case AudioSourceViewModel.BuiltInAudioId:
                    if (!builtInAudioIsSupported)
                    {
                        return false;
                    }
                    return newConfigurationMicrophoneUsage != MicrophoneUsageType.None;
            }

            // Sources other than no audio and built-in audio get here; one on a different server
            // than the camera is rejected before usage is checked.
            if (!StreamingProfilesAudioHelper.IsUsingSameServer(newConfigurationMicrophoneSource, camera.Device))
            {
                return false;
            }

            return recordingExternalAudioIsSupported ? newConfigurationMicrophoneUsage != MicrophoneUsageType.None : newConfigurationMicrophoneUsage == MicrophoneUsageType.LiveView;
        }

        /// <summary>
        /// An explicit true or false from the view model becomes On or Off; null keeps the
        /// profile's current mode.
        /// </summary>
        private static RemovableOverlayMode GetRemovableOverlayMode(MediaProfileControlViewModel mediaProfileControlViewModel, CameraMediaProfileDto cameraMediaProfileDto)
        {
            var removableOverlay = mediaProfileControlViewModel.RemovableOverlay;
            if (removableOverlay.HasValue)
            {
                return removableOverlay.GetValueOrDefault() ? RemovableOverlayMode.On : RemovableOverlayMode.Off;
            }

            return cameraMediaProfileDto.VideoProfile.RemovableOverlayMode;
        }

        /// <summary>
        /// Returns the selection when it is not negative and does not exceed the encoder's maximum
        /// for this token and format. For example, with a maximum of 30, 25 is kept but 60 gives
        /// the current rate. A negative selection, or a token and format pair missing from the
        /// capabilities, also gives the current rate.
        /// </summary>
        private static int GetNewFrameRate(
            MediaProfileConfigurationsDto mediaProfileConfigurationsDto,
            CameraMediaProfileDto cameraMediaProfileDto,
            string selectedVideoEncoderToken,
            VideoEncodingDto selectedVideoFormat,
            int selectedFrameRate)
        {
            if (selectedFrameRate < 0)
            {
                return cameraMediaProfileDto.VideoProfile.FrameRate;
            }

            if (mediaProfileConfigurationsDto.VideoCapabilities.VideoEncoderCapabilities.TryGetValue(selectedVideoEncoderToken, out var videoEncodingDtoCapabilities) &&
                videoEncodingDtoCapabilities.VideoEncodingCapabilities.TryGetValue(selectedVideoFormat, out var encodingCapabilitiesDto))
            {
                // max valid frame rate for current camera, video encoder and format  
                var maxEncoderFrameRate = encodingCapabilitiesDto.MaxFrameRate;
                if (selectedFrameRate <= maxEncoderFrameRate)
                {
                    return selectedFrameRate;
                }
            }

            return cameraMediaProfileDto.VideoProfile.FrameRate;
        }

        /// <summary>
        /// Preference order: the selected resolution if offered, else the current resolution if
        /// offered, else the first offered one. For example, if 1920x1080 is selected but not
        /// offered and 1280x720 is current and offered, 1280x720 is returned. An empty list or an
        /// unknown token or format returns the current resolution.
        /// </summary>
        private static ImageResolution GetNewVideoResolutionDto(
            MediaProfileConfigurationsDto mediaProfileConfigurationsDto,
            CameraMediaProfileDto cameraMediaProfileDto,
            string selectedVideoEncoderToken,
            VideoEncodingDto selectedVideoFormat,
            ImageResolution selectedVideoResolutionDto)
        {
            if (mediaProfileConfigurationsDto.VideoCapabilities.VideoEncoderCapabilities.TryGetValue(selectedVideoEncoderToken, out var videoEncodingDtoCapabilities) &&
                videoEncodingDtoCapabilities.VideoEncodingCapabilities.TryGetValue(selectedVideoFormat, out var encodingCapabilitiesDto))
            {
                var resolutions = encodingCapabilitiesDto.Resolutions.Select(Converter.ToImageResolution).ToList();

                // First, try finding current resolution setting in camera media profile update 
                var updatedResolution = resolutions.FirstOrDefault(r => r.Equals(selectedVideoResolutionDto));
                if (updatedResolution != null)
                {
                    return updatedResolution;
                }

                // Second, try finding resolution from the original camera media profile 
                var existingResolution = 
                    resolutions.FirstOrDefault(r => r.Equals(cameraMediaProfileDto.VideoProfile.Resolution.ToImageResolution())) ??   
                    // Third, use the first possible configuration in Resolutions
                    resolutions.FirstOrDefault();
                if (existingResolution != null)
                {
                    return existingResolution;
                }
            }
            return cameraMediaProfileDto.VideoProfile.Resolution.ToImageResolution();
        }

        /// <summary>
        /// Any selection not among the capability keys, including null, falls back to the profile's
        /// current token, which is not itself checked against the keys.
        /// </summary>
        private static string GetNewVideoEncoderToken(
            MediaProfileConfigurationsDto mediaProfileConfigurationsDto,
            CameraMediaProfileDto cameraMediaProfileDto,
            string selectedVideoEncoderToken)
        {
            var dtoVideoEncoderTokens = mediaProfileConfigurationsDto.VideoCapabilities.VideoEncoderCapabilities.Keys.ToList();
            return !dtoVideoEncoderTokens.Contains(selectedVideoEncoderToken) ? cameraMediaProfileDto.VideoEncoderToken : selectedVideoEncoderToken;
        }

        /// <summary>
        /// Matches encodings by display string and accepts only a single match. With zero or
        /// several matches, it retries with the current profile's encoding, again requiring exactly
        /// one match. If that also fails, or the token is unknown, it returns H.264.
        /// </summary>
        private static VideoEncodingDto GetNewVideoFormatDto(
            MediaProfileConfigurationsDto mediaProfileConfigurationsDto,
            CameraMediaProfileDto cameraMediaProfileDto,
            string selectedVideoEncoderToken,
            string selectedVideoFormatToken)
        {
            // we need to get the Encodings from the video encoder matching the selectedVideoEncoderToken
            if (mediaProfileConfigurationsDto.VideoCapabilities.VideoEncoderCapabilities.TryGetValue(selectedVideoEncoderToken, out var videoEncodingDtoCapabilities))
            {
                var encodings = videoEncodingDtoCapabilities.VideoEncodingCapabilities.Keys.ToList();

                var selectedVideoEncodings = encodings.Where(f => f.ToDisplayString() == selectedVideoFormatToken);
                if (selectedVideoEncodings.Count() == 1)
                {
                    return selectedVideoEncodings.First();
                }

                // Return the video encoding from the camera media profile
                var cameraVideoEncodings = 
                    encodings.Where(f => f.ToDisplayString() == cameraMediaProfileDto.VideoProfile.Encoding.ToDisplayString());
                if (cameraVideoEncodings.Count() == 1)
                {
                    return cameraVideoEncodings.First();
                }
            }

            // Return H.264 as a fallback when no other can be retrieved
            return VideoEncodingDto.Codec_H264;
        }

        /// <summary>
        /// Both conditions must hold, so Unknown is refused even when the camera's list contains
        /// it.
        /// </summary>
        private static bool IsValidZipStreamProfile(
            ZipStreamProfileName selectedProfile,
            IReadOnlyList<ZipStreamProfileName> supportedProfiles)
        {
            return
                supportedProfiles.Contains(selectedProfile) /* It is supported by the camera */
                && selectedProfile != ZipStreamProfileName.Unknown /* It is one of the values that we know */;
        }
    }
}
