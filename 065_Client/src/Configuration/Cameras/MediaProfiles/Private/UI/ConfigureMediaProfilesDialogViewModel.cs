/*
 * Backs a dialog that edits a camera's media profiles: up to three quality levels, the microphone
 * and speaker choice, when microphone audio is used, and whether video analytics are included. The
 * constructor only stores the configurations and services. OnLoaded must run before
 * IsMicrophoneEnabled or IsSpeakerEnabled is read, because it is the only place that builds the
 * Microphones and Speakers lists, the three profile view models and the initial selections, all
 * from the first configuration. Changing the microphone, the speaker or any profile's video
 * encoding re-evaluates ShowMjpgAudioWarning. SaveCommand turns each configuration plus the
 * current UI state into an update DTO, sends the updates behind a progress display, and closes the
 * dialog with the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Client.Common.Cameras.MediaProfiles;
using Telvonex.Core.Contracts;
using WindowsClientApi.Streaming.MediaStreaming;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Controls.Progress;
using WindowsClientApi.DeviceHandling.Devices;
using System.Windows.Input;
using System.Windows;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Properties;
using Client.Common.Cameras.Data;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    internal class ConfigureMediaProfilesDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// All auxiliary audio devices. OnLoaded filters them by HasMicrophone and HasSpeaker, so a
        /// device with both appears in both lists.
        /// </summary>
        private readonly IEnumerable<AudioDeviceDto> auxAudioDevices;
        private readonly IMediaProfileService mediaProfileService;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly ICameraAudioService cameraAudioService;
        private readonly ICacheService cacheService;
        /// <summary>
        /// Selects the camera cache used to find the device id, and is the server the updates are
        /// sent to.
        /// </summary>
        private readonly ServerId serverId;

        /// <summary>
        /// Set in OnLoaded from the camera cache and passed to the audio service both when picking
        /// the initial speaker and when saving the speaker's device id.
        /// </summary>
        private int cameraDeviceId;

        public ConfigureMediaProfilesDialogViewModel(IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsList,
                                                     IEnumerable<AudioDeviceDto> auxAudioDevices,
                                                     IMediaProfileService mediaProfileService,
                                                     ServerId serverId,
                                                     IProgressService progressService,
                                                     IViewService viewService,
                                                     ICameraAudioService cameraAudioService,
                                                     ICacheService cacheService)
        {
            // Calls the base class's OnLoaded only; the override below, which builds the lists and
            // profiles, is not run from the constructor.
            base.OnLoaded();
            
            MediaProfileConfigurations = mediaProfileConfigurationsList;
            // With several configurations, OnLoaded still shows only the first, but saving builds
            // one update per configuration from the same profile, audio and analytics choices.
            IsMultiConfiguration = MediaProfileConfigurations.Count() > 1;

            this.auxAudioDevices = auxAudioDevices;
            this.mediaProfileService = mediaProfileService;
            this.serverId = serverId;
            this.progressService = progressService;
            this.viewService = viewService;
            this.cameraAudioService = cameraAudioService;
            this.cacheService = cacheService;

            SaveCommand = new RelayCommandAsync(ExecuteSaveCameraMediaProfilesAsync);
        }

        public IEnumerable<MediaProfileConfigurationsDto> MediaProfileConfigurations
        {
            get { return Get<IEnumerable<MediaProfileConfigurationsDto>>(); }
            set { Set(value);}
        }

        public IEnumerable<CameraAudioViewModel> Microphones
        {
            get { return Get<IEnumerable<CameraAudioViewModel>>(); }
            set { Set(value);}
        }

        public IEnumerable<CameraAudioViewModel> Speakers
        {
            get { return Get<IEnumerable<CameraAudioViewModel>>(); }
            set { Set(value); }  
        }

        public bool IsMicrophoneEnabled
        {
            // Needs at least two entries; a list with exactly one entry gives false.
            get { return Microphones.Count() > 1; }
        }

        public bool IsSpeakerEnabled
        {
            get { return Speakers.Count() > 1; }
        }

        public CameraAudioViewModel SelectedMicrophone
        {
            get { return Get<CameraAudioViewModel>(); }
            set
            {
                // The value is stored first because EvaluateWhetherToShowWarning reads
                // SelectedMicrophone. IsMicrophoneSelected then decides whether saving may turn on
                // live-view or record audio.
                Set(value);
                EvaluateWhetherToShowWarning();
                IsMicrophoneSelected = cameraAudioService.IsAudioSelected(value);
            }
        }

        public CameraAudioViewModel SelectedSpeaker
        {
            get { return Get<CameraAudioViewModel>(); }
            set
            {
                Set(value);
                EvaluateWhetherToShowWarning();
            }
        }

        /// <summary>
        /// When false, saving sends both liveViewAudio and recordAudio as false, whatever the three
        /// microphone option flags say.
        /// </summary>
        public bool IsMicrophoneSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public MediaProfileConfigurationsDto SelectedMediaProfileConfiguration
        {
            get { return Get<MediaProfileConfigurationsDto>(); }
            set { Set(value); }
        }

        public MediaProfileControlViewModel HighProfile
        {
            get { return Get<MediaProfileControlViewModel>(); }
            set { Set(value); }
        }

        public MediaProfileControlViewModel MediumProfile
        {
            get { return Get<MediaProfileControlViewModel>(); }
            set { Set(value); }
        }

        public MediaProfileControlViewModel LowProfile
        {
            get { return Get<MediaProfileControlViewModel>(); }
            set { Set(value); }
        }

        public bool IsMultiConfiguration
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool ShowMjpgAudioWarning
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// This flag and the two below work as one choice. InitializeMicrophoneForProperties sets
        /// exactly one of them to true, and saving reads them only when IsMicrophoneSelected is
        /// true.
        /// </summary>
        public bool MicrophoneForLiveViewOnly
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool MicrophoneForRecordingOnly
        {
            get { return Get<bool>();}
            set { Set(value);}
        }

        public bool MicrophoneForLiveViewAndRecording
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Null is the mixed state, where some configurations have analytics enabled and others do
        /// not. Any assignment, null included, also updates ShowPerformanceWarning.
        /// </summary>
        public bool? IncludeVideoAnalytics
        {
            get { return Get<bool?>(); }
            set
            {
                Set(value);
                // Null counts as true, so the warning shows for true and for the mixed state and
                // hides only for false.
                ShowPerformanceWarning = value.GetValueOrDefault(true);
            }
        }

        public bool ShowPerformanceWarning
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICommand SaveCommand { get; private set; }

        public override void OnLoaded()
        {
            base.OnLoaded();

            Asserter.Requires(MediaProfileConfigurations != null);

            //Currently the client UI supports just one configuration/one camera
            SelectedMediaProfileConfiguration = MediaProfileConfigurations.First();
            // Only the high profile is required, since its capabilities decide whether the
            // camera's own microphone and speaker are offered. Medium and low may be null; their
            // view models are then null as well.
            Asserter.Requires(SelectedMediaProfileConfiguration.HighMediaProfileConfigurationDto != null);
            Asserter.Requires(SelectedMediaProfileConfiguration.HighMediaProfileConfigurationDto.MediaCapabilitiesDto != null);

            // Must be set before SelectedSpeaker is assigned, because that call passes
            // cameraDeviceId.
            this.cameraDeviceId = GetDeviceIdForCamera(SelectedMediaProfileConfiguration.CameraId);

            var cameraMicrophoneEnabled = SelectedMediaProfileConfiguration.HighMediaProfileConfigurationDto.MediaCapabilitiesDto.HasCameraMicrophone;
            var cameraSpeakerEnabled = SelectedMediaProfileConfiguration.HighMediaProfileConfigurationDto.MediaCapabilitiesDto.HasCameraSpeaker;

            // Passes the auxiliary devices that have a microphone, whether the camera itself has
            // one, and a label for the camera's own microphone. Speakers are built the same way
            // from devices with a speaker.
            Microphones = cameraAudioService.CreateCameraAudioViewModels(auxAudioDevices.Where(device => device.HasMicrophone), cameraMicrophoneEnabled, Resources.CameraAudiService_CameraMicrophone);
            Speakers = cameraAudioService.CreateCameraAudioViewModels(auxAudioDevices.Where(device => device.HasSpeaker), cameraSpeakerEnabled, Resources.CameraAudiService_CameraSpeaker);
            
            HighProfile = CreateMediaProfileControlViewModel(SelectedMediaProfileConfiguration.HighMediaProfileConfigurationDto, Resources.MediaProfile_High);
            MediumProfile = CreateMediaProfileControlViewModel(SelectedMediaProfileConfiguration.MediumMediaProfileConfigurationDto, Resources.MediaProfile_Medium);
            LowProfile = CreateMediaProfileControlViewModel(SelectedMediaProfileConfiguration.LowMediaProfileConfigurationDto, Resources.MediaProfile_Low);

            // Microphones, Speakers and the profiles must be built before these selections. The
            // setters call EvaluateWhetherToShowWarning and IsAudioSelected, which read them.
            SelectedMicrophone = cameraAudioService.GetCameraAudioViewModelForMicrophone(Microphones, IsAudioEnabled(SelectedMediaProfileConfiguration), SelectedMediaProfileConfiguration.MicrophoneDeviceId);
            // Chooses from the stored speaker device id together with cameraDeviceId, the same
            // pair of inputs that GetDeviceId uses when saving.
            SelectedSpeaker = cameraAudioService.GetCameraAudioViewModelForSpeaker(Speakers, SelectedMediaProfileConfiguration.SpeakerDeviceId, cameraDeviceId);

            InitializeMicrophoneForProperties(SelectedMediaProfileConfiguration);

            InitializeVideoAnalyticsProperty();
        }

        private void InitializeMicrophoneForProperties(MediaProfileConfigurationsDto configuration)
        {
            // Example: LiveViewAudio true and RecordAudio false selects MicrophoneForLiveViewOnly.
            // When both are false, the dialog falls back to live view and recording; audio is
            // still only turned on if a microphone is selected.
            if (configuration.LiveViewAudio && configuration.RecordAudio)
            {
                MicrophoneForLiveViewAndRecording = true;
            }
            else if (configuration.LiveViewAudio)
            {
                MicrophoneForLiveViewOnly = true;
            }
            else if (configuration.RecordAudio)
            {
                MicrophoneForRecordingOnly = true;
            }
            else
            {
                MicrophoneForLiveViewAndRecording = true;
            }
        }

        private void InitializeVideoAnalyticsProperty()
        {
            // Example: three configurations with analytics enabled, enabled and disabled satisfy
            // neither check, so the value is null. A single configuration always gives true or
            // false.
            if (AllProfilesIncludeVideoAnalytics())
            {
                IncludeVideoAnalytics = true;
            }
            else if (NoProfileIncludesVideoAnalytics())
            {
                IncludeVideoAnalytics = false;
            }
            else
            {
                IncludeVideoAnalytics = null;
            }
        }

        /// <summary>
        /// Audio counts as enabled if it is on for live view, for recording, or for both. The
        /// result is used when picking the initial microphone.
        /// </summary>
        private static bool IsAudioEnabled(MediaProfileConfigurationsDto dto)
        {
            return dto.LiveViewAudio || dto.RecordAudio;
        }

        private async Task ExecuteSaveCameraMediaProfilesAsync()
        {
            // Builds one update per configuration. ConfigureAwait(false) means the following line
            // may run on a thread-pool thread rather than the UI thread.
            var dialogResult = await UpdateMediaProfilesAsync(MediaProfileConfigurations.Select(CreateCameraMediaProfilesDictionary)).ConfigureAwait(false);
            DialogResultCommand.Execute(dialogResult);
        }

        /// <summary>
        /// The high level is always included. Medium and low are added only when the configuration
        /// has them, keyed by QualityLevel. Each level pairs the configuration's own ids with the
        /// shared profile view model's video settings.
        /// </summary>
        private MediaProfileUpdateDto CreateCameraMediaProfilesDictionary(MediaProfileConfigurationsDto configurations)
        {
            var cameraMediaProfileDtos = new Dictionary<QualityLevel, CameraMediaProfileDto>
            {
                {QualityLevel.High, CreateCameraMediaProfileDto(configurations.HighMediaProfileConfigurationDto, this.HighProfile) }
            };

            if (configurations.MediumMediaProfileConfigurationDto != null)
            {
                cameraMediaProfileDtos.Add(QualityLevel.Medium, CreateCameraMediaProfileDto(configurations.MediumMediaProfileConfigurationDto, this.MediumProfile));
            }

            if (configurations.LowMediaProfileConfigurationDto != null)
            {
                cameraMediaProfileDtos.Add(QualityLevel.Low, CreateCameraMediaProfileDto(configurations.LowMediaProfileConfigurationDto, this.LowProfile));
            }

            // The microphone is saved as an auxiliary device id, and the speaker as a device id
            // resolved with cameraDeviceId.
            var auxDeviceId = cameraAudioService.GetAuxDeviceId(SelectedMicrophone);
            var deviceId = cameraAudioService.GetDeviceId(SelectedSpeaker, cameraDeviceId);
            // Example: IsMicrophoneSelected true with MicrophoneForRecordingOnly gives
            // liveViewAudio false and recordAudio true. With IsMicrophoneSelected false, both are
            // false.
            var liveViewAudio = IsMicrophoneSelected && (MicrophoneForLiveViewOnly || MicrophoneForLiveViewAndRecording);
            var recordAudio = IsMicrophoneSelected && (MicrophoneForRecordingOnly || MicrophoneForLiveViewAndRecording);
            // Null, the mixed state, keeps each configuration's current analytics setting; true or
            // false applies to every configuration.
            var includeVideoAnalytics = IncludeVideoAnalytics.GetValueOrDefault(configurations.VideoAnalytics.IsEnabled);
            // The camera id and analytics version are passed back as they were loaded.
            var videoAnalyticsDto = new VideoAnalyticsDto(configurations.CameraId, configurations.VideoAnalytics.Version, includeVideoAnalytics);

            return new MediaProfileUpdateDto(cameraMediaProfileDtos, auxDeviceId, liveViewAudio, recordAudio, deviceId, videoAnalyticsDto);
        }

        /// <summary>
        /// Keeps the profile id, version and camera id from the loaded configuration and replaces
        /// only the video settings.
        /// </summary>
        private static CameraMediaProfileDto CreateCameraMediaProfileDto(MediaProfileConfigurationDto mediaProfileConfiguration, MediaProfileControlViewModel mediaProfileViewModel)
        {
            return new CameraMediaProfileDto(mediaProfileConfiguration.CameraMediaProfileDto.MediaProfileId,
                                             mediaProfileConfiguration.CameraMediaProfileDto.MediaProfileVersion,
                                             mediaProfileConfiguration.CameraMediaProfileDto.CameraId,
                                             CreateVideoProfileDto(mediaProfileViewModel));
        }

        /// <summary>
        /// Takes the encoding, frame rate, resolution and compression as currently set in the
        /// control view model.
        /// </summary>
        private static VideoProfileDto CreateVideoProfileDto(MediaProfileControlViewModel mediaProfileViewModel)
        {
            return new VideoProfileDto(mediaProfileViewModel.SelectedVideoEncoding,
                                       mediaProfileViewModel.FrameRate,
                                       mediaProfileViewModel.SelectedVideoResolution,
                                       mediaProfileViewModel.Compression);
        }

        /// <summary>
        /// Runs the service call inside the progress display. Title, message and an error text for
        /// any Exception are set on the model before the await. The service returns the updates
        /// that failed. The lambda returns true whether or not any failures were reported.
        /// </summary>
        private Task<bool> UpdateMediaProfilesAsync(IEnumerable<MediaProfileUpdateDto> mediaProfileUpdateDtos)
        {
            return progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Resources.MediaProfiles_Update_Title;
                model.Message = Resources.MediaProfiles_Update;
                model.AddErrorMessage<Exception>(Resources.MediaProfiles_Update_Failed);

                var updateFailedResultDtos = await mediaProfileService.UpdateMediaProfilesAsync(serverId, mediaProfileUpdateDtos, ct).ConfigureAwait(false);

                Log.Debug("Number of failed updates: {0}", updateFailedResultDtos.Count());

                if (updateFailedResultDtos.Any())
                {
                    // The progress display is hidden before the failure message box is shown.
                    model.Hide();
                    viewService.ShowMessageBox(this, Resources.ConfigureMediaProfiles_UpdateMediaProfiles_Failed, Resources.ConfigureMediaProfiles_UpdateMediaProfiles_Failed_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                return true;
            });
        }

        /// <summary>
        /// Returns null for a level the configuration lacks. Saving checks the matching
        /// configuration DTO, which is null in exactly the same cases, before it reads these view
        /// models. The subscription makes a change of video encoding re-evaluate the audio warning.
        /// </summary>
        private MediaProfileControlViewModel CreateMediaProfileControlViewModel(MediaProfileConfigurationDto mediaProfileConfiguration, string title)
        {
            if (mediaProfileConfiguration == null)
            {
                return null;
            }

            var model = new MediaProfileControlViewModel(mediaProfileConfiguration, title);
            model.VideoEncodingChanged += (s, e) => EvaluateWhetherToShowWarning();

            return model;
        }

        /// <summary>
        /// All three conditions must hold: some profile's selected encoding prevents audio, the
        /// audio service treats the selected microphone as selected, and GetAuxDeviceId gives no
        /// value for that microphone. Selecting a microphone that has an auxiliary device id clears
        /// the warning.
        /// </summary>
        private void EvaluateWhetherToShowWarning()
        {
            ShowMjpgAudioWarning = IsAnyCameraPreventingAudio() && cameraAudioService.IsAudioSelected(SelectedMicrophone) && !cameraAudioService.GetAuxDeviceId(SelectedMicrophone).HasValue;
        }

        /// <summary>
        /// Checks high, then medium, then low, skipping null levels; one match is enough.
        /// </summary>
        private bool IsAnyCameraPreventingAudio()
        {
            if (HighProfile != null && HighProfile.SelectedVideoEncodingPreventsAudio) return true;
            if (MediumProfile != null && MediumProfile.SelectedVideoEncodingPreventsAudio) return true;

            return LowProfile != null && LowProfile.SelectedVideoEncodingPreventsAudio;
        }

        /// <summary>
        /// Resolves the configuration's camera id to its device id through the server's camera
        /// cache.
        /// </summary>
        private int GetDeviceIdForCamera(int cameraId)
        {
            var cameraCache = cacheService.GetCache<ICameraCache>(serverId);
            var camera = cameraCache.FindById(cameraId);
            return camera.Device.Id.Value;
        }

        /// <summary>
        /// Checks every configuration, not only the one shown. The check below is its opposite; if
        /// neither holds, the configurations are mixed.
        /// </summary>
        private bool AllProfilesIncludeVideoAnalytics()
        {
            return MediaProfileConfigurations.All(configuration => configuration.VideoAnalytics.IsEnabled);
        }

        private bool NoProfileIncludesVideoAnalytics()
        {
            return MediaProfileConfigurations.All(configuration => !configuration.VideoAnalytics.IsEnabled);
        }
    }
}
