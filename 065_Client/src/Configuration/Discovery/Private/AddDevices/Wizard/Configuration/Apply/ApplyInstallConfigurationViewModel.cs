/*
 * Applies the settings gathered by the add-devices wizard to the devices and cameras that were
 * just added to the server. The page runs on entry and offers neither Back nor Next, only Cancel.
 * The stages run in a fixed order: site designer maps, schedules, auxiliary device names, then one
 * camera at a time. The schedule dictionary returned by the schedule stage is handed to the camera
 * stage so that recording rules can point at the new schedules. Each camera starts from the user's
 * default settings and is overridden by its selected site designer plan, if any. Its steps then
 * run one after another, and failures are gathered into one ConfigurationFailure per camera
 * instead of stopping the run.
 */
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Firmware;
using Telvonex.Net;
using CA.Core.Telemetering;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.ConfigurationResult;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Install.SiteDesigner;
using Client.Configuration.Server.ImageHealth;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Services.Schedules;
using WindowsClientApi.Services.Schedules.Dtos;
using ScheduleDto = WindowsClientApi.Services.Schedules.Dtos.ScheduleDto;
using WindowsClientApi.Services.SiteDesigner;
using WindowsClientApi.Services.StorageManagement;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.VideoSourceHandling.ImageHealth;
using WindowsClientApi.VideoSourceHandling.TimeOverlay;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using AddCameraResultDto = WindowsClientApi.Video.Recording.AddCameraResultDto;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply
{
    internal partial class ApplyInstallConfigurationViewModel : WizardPageViewModelBase<WizardState>, IApplyInstallConfigurationViewModel
    {
        /// <summary>
        /// Per-user defaults for retention, recording methods, notifications and image health,
        /// which every camera starts from before any site designer plan is applied.
        /// </summary>
        private readonly IDefaultCameraConfigurationUserSettings defaultCameraConfigurationUserSettings;
        private readonly IRecordingStorageService recordingStorageService;
        private readonly ICameraRecordingStorageService cameraRecordingStorageService;
        private readonly IStorageFacade storageFacade;
        /// <summary>
        /// Reads and writes the per-camera recording rules that ConfigureRecordingMethodAsync edits
        /// in place.
        /// </summary>
        private readonly IRuleFacade ruleFacade;
        private readonly IDeviceCommunicationFacade deviceCommunicationFacade;
        private readonly ICameraFacade cameraFacade;
        private readonly ITimeOverlayFacade timeOverlayFacade;
        private readonly IInstallSiteDesignerService installSiteDesignerService;
        private readonly IScheduleFacade scheduleFacade;
        private readonly IDeviceFacade deviceFacade;
        private readonly IAverageBitrateFacade averageBitrateFacade;
        /// <summary>
        /// Used to read a camera's media profiles and current audio flags, and to write the updated
        /// profiles back.
        /// </summary>
        private readonly IMediaProfileFacade mediaProfileFacade;
        private readonly IImageHealthService imageHealthService;
        /// <summary>
        /// Recreated on each entry into the page. It only stops the pipeline between stages and
        /// between cameras, because every server call here receives CancellationToken.None. A call
        /// already running therefore completes even after the user cancels.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Only stores the injected services; no work starts until ApplyWizardDataToPageAsync is
        /// called.
        /// </summary>
        public ApplyInstallConfigurationViewModel(
            IDefaultCameraConfigurationUserSettings defaultCameraConfigurationUserSettings,
            IRecordingStorageService recordingStorageService,
            ICameraRecordingStorageService cameraRecordingStorageService,
            IStorageFacade storageFacade,
            IRuleFacade ruleFacade,
            IDeviceCommunicationFacade deviceCommunicationFacade,
            ICameraFacade cameraFacade,
            ITimeOverlayFacade timeOverlayFacade,
            IInstallSiteDesignerService installSiteDesignerService,
            IScheduleFacade scheduleFacade,
            IDeviceFacade deviceFacade,
            IAverageBitrateFacade averageBitrateFacade,
            IMediaProfileFacade mediaProfileFacade,
            IImageHealthService imageHealthService)
        {
            this.defaultCameraConfigurationUserSettings = defaultCameraConfigurationUserSettings;
            this.recordingStorageService = recordingStorageService;
            this.cameraRecordingStorageService = cameraRecordingStorageService;
            this.storageFacade = storageFacade;
            this.ruleFacade = ruleFacade;
            this.deviceCommunicationFacade = deviceCommunicationFacade;
            this.cameraFacade = cameraFacade;
            this.timeOverlayFacade = timeOverlayFacade;
            this.installSiteDesignerService = installSiteDesignerService;
            this.scheduleFacade = scheduleFacade;
            this.deviceFacade = deviceFacade;
            this.averageBitrateFacade = averageBitrateFacade;
            this.mediaProfileFacade = mediaProfileFacade;
            this.imageHealthService = imageHealthService;
        }

        public override string Title => Resources.SetupWizard_ApplyingConfiguration;
        public override string TelemetryName => UserInteractionTelemetryResources.ApplyConfiguration;
        public override bool CanCancelWizard => true;
        /// <summary>
        /// Back and Next are both disabled, so the user can only wait for the run to end or cancel
        /// it.
        /// </summary>
        public override bool CanNavigateToPrevious => false;
        public override bool CanNavigateToNext => false;
        public override WizardNextButtonText NextButtonText => WizardNextButtonText.Finish;

        /// <summary>
        /// Progress text shown by the page. Each stage overwrites it, and a cancel replaces it with
        /// the canceled message.
        /// </summary>
        public string StatusMessage
        {
            get => Get<string>("StatusMessage");
            set => Set<string>(value, "StatusMessage");
        }

        /// <summary>
        /// Two-stage cancel. The first request only signals the token source and returns false, so
        /// the wizard stays open while the current step finishes. Once the token is already
        /// signalled, any later request returns true and lets the wizard close.
        /// </summary>
        public override bool OnPreviewCancelWizard(WizardState wizardState)
        {
            if (cts.IsCancellationRequested)
            {
                // Config process no longer running
                return true;
            }

            // The status changes at once, although a server call in progress keeps running until
            // it returns.
            cts?.Cancel();
            StatusMessage = Resources.SetupWizard_Status_Canceled;
            return false;
        }

        /// <summary>
        /// Nothing to write back: the page has no user input, and its results go straight into
        /// wizardState.ConfigurationFailures during the run.
        /// </summary>
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
        }

        /// <summary>
        /// Entry point of the run. A fresh token source is created each time, so a cancel from an
        /// earlier visit does not block a new run. Failures from a previous run are cleared first,
        /// so later pages see only this run's entries.
        /// </summary>
        public override async Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            cts?.Dispose();
            cts = new CancellationTokenSource();

            wizardState.ConfigurationFailures.Clear();

            await InstallSiteDesignerMapsAsync(wizardState);
            // Schedules must be created before the camera stage, because
            // ConfigureAddedCamerasAsync looks up each camera's schedules in the dictionary
            // returned here.
            var siteDesignerSchedules = await AddSchedulesAsync(wizardState);
            await ConfigureAddedDevicesAsync(wizardState);
            await ConfigureAddedCamerasAsync(wizardState, siteDesignerSchedules);

            // The stages return early on cancel instead of throwing, so this flag is also set
            // after a cancelled run.
            IsSkipped = true;
        }

        /// <summary>
        /// Turns a non-success storage result into a user message. Only MaximumVideoSourcesReached
        /// has its own text. Every other value, StorageLimitationExceeded included, gets the
        /// generic failure text joined to the storage step name by a single space.
        /// </summary>
        internal static string GetStorageConfigurationError(AddCameraResultDto result)
        {
            if (result != AddCameraResultDto.MaximumVideoSourcesReached)
            {
                return Resources.AddWizardViewModel_ConfigurationResultBaseErrorMessage + " " + Resources.AddWizardViewModel_ConfigurationStepStorage;
            }

            return Resources.Camera_OperationResult_MaximumVideoSourcesReached;
        }

        /// <summary>
        /// Does nothing when cancelled or when the wizard holds no maps. Null added-camera or
        /// added-device lists are replaced by empty sequences, so the service receives non-null
        /// collections.
        /// </summary>
        private async Task InstallSiteDesignerMapsAsync(WizardState wizardState)
        {
            if (cts.IsCancellationRequested)
            {
                return;
            }

            if (!wizardState.Maps.Any())
            {
                return;
            }

            StatusMessage = Resources.SetupWizard_Status_AddingMaps;
            // Passed CancellationToken.None, so once this call starts it runs to completion
            // whatever the user does.
            await installSiteDesignerService.InstallMapsAsync(
                wizardState.ServerId,
                wizardState.Maps,
                wizardState.Result.AddedCameras ?? Enumerable.Empty<IDiscoveredDeviceViewModel>(),
                wizardState.Result.AddedDevices ?? Enumerable.Empty<IDiscoveredDeviceViewModel>(),
                CancellationToken.None);
        }

        /// <summary>
        /// Returns the created schedules keyed by string. ApplySiteDesignerConfiguration later
        /// looks these keys up with each camera's site designer schedule ids. On cancel, or when
        /// there are no schedules, an empty dictionary is returned; every lookup then yields null
        /// and rules keep their current schedules.
        /// </summary>
        private async Task<IDictionary<string, ScheduleDto>> AddSchedulesAsync(WizardState wizardState)
        {
            if (cts.IsCancellationRequested)
            {
                return new Dictionary<string, ScheduleDto>();
            }

            if (!wizardState.Schedules.Any())
            {
                return new Dictionary<string, ScheduleDto>();
            }

            StatusMessage = Resources.SetupWizard_Status_AddingSchedules;
            return await scheduleFacade.AddSchedulesAsync(wizardState.ServerId, wizardState.Schedules, CancellationToken.None);
        }

        /// <summary>
        /// Only names added auxiliary devices, using the Name of their selected SiteDesignerDevice.
        /// Devices without one get a null name, which ConfigureDeviceNameAsync skips. Cancellation
        /// is checked once before the loop, not for each device.
        /// </summary>
        private async Task ConfigureAddedDevicesAsync(WizardState wizardState)
        {
            if (cts.IsCancellationRequested)
            {
                return;
            }

            if (wizardState.Result.AddedDevices == null || !wizardState.Result.AddedDevices.Any())
            {
                return;
            }

            // Count() enumerates AddedDevices once more before the loop, only to fill the count in
            // the status message.
            var deviceCount = wizardState.Result.AddedDevices.Count();
            StatusMessage = string.Format(CultureInfo.InvariantCulture, Resources.SetupWizard_Status_ConfiguringDevices, deviceCount);
            foreach (IDiscoveredDeviceViewModel device in wizardState.Result.AddedDevices)
            {
                string siteDesignerID = null;
                if (device.SelectedSiteDesignerDevice is SiteDesignerDevice siteDesignerDevice)
                {
                    siteDesignerID = siteDesignerDevice.Name;
                }

                // Precondition: every entry in AddedDevices has DeviceIdAfterAdd set; otherwise
                // .Value throws InvalidOperationException and the rest of the run does not happen.
                var deviceIdDto = new IdDto(wizardState.ServerId, device.DeviceIdAfterAdd.Value);
                await ConfigureDeviceNameAsync(deviceIdDto, siteDesignerID, CancellationToken.None);
            }
        }

        /// <summary>
        /// Configures cameras one at a time and checks for cancel before each, so a cancel takes
        /// effect after the current camera's steps. currentCamera is counted from 1; with three
        /// cameras the status format receives (1, 3), then (2, 3), then (3, 3).
        /// </summary>
        private async Task ConfigureAddedCamerasAsync(WizardState wizardState, IDictionary<string, ScheduleDto> siteDesignerSchedules)
        {
            if (cts.IsCancellationRequested)
            {
                return;
            }

            if (wizardState.Result.AddedCameras == null || !wizardState.Result.AddedCameras.Any())
            {
                return;
            }

            var totalCameras = wizardState.Result.AddedCameras.Count();
            var currentCamera = 0;

            foreach (IDiscoveredDeviceViewModel camera in wizardState.Result.AddedCameras)
            {
                if (cts.IsCancellationRequested)
                {
                    return;
                }

                currentCamera++;
                StatusMessage = string.Format(CultureInfo.InvariantCulture, Resources.SetupWizard_Status_ConfiguringCameras, currentCamera, totalCameras);
                await ConfigureSingleCameraAsync(camera, wizardState, siteDesignerSchedules);
            }
        }

        /// <summary>
        /// Builds the whole desired configuration for one camera in memory, then pushes it to the
        /// server step by step. Motion and object options from the defaults are forced to false
        /// when the device lacks that capability. A selected SiteDesignerCamera then overwrites
        /// parts of these objects. Storages and media profiles are read once, up front, and handed
        /// to the steps that need them.
        /// </summary>
        private async Task ConfigureSingleCameraAsync(IDiscoveredDeviceViewModel camera, WizardState wizardState, IDictionary<string, ScheduleDto> siteDesignerSchedules)
        {
            // Only a positive day count becomes a retention time; zero or a negative count gives
            // null. For example, a setting of 30 days gives TimeSpan.FromDays(30).
            TimeSpan? keepForDays = defaultCameraConfigurationUserSettings.KeepForDays.ToDays() is > 0 and var days
                ? TimeSpan.FromDays(days)
                : null;

            var storageConfiguration = new StorageConfiguration { RetentionTime = keepForDays };
            var streamingProfileConfiguration = new StreamingProfilesConfiguration();
            // All schedules start as null. Only ApplySiteDesignerConfiguration can fill the
            // continuous and motion ones. Object detection never gets a schedule or quality level
            // in this class.
            var recordingMethodConfiguration = new RecordingMethodConfiguration
            {
                Continuous = new RecordingProfileConfiguration
                {
                    IsEnabled = defaultCameraConfigurationUserSettings.UseContinuousRecording,
                    Schedule = null
                },
                MotionDetection = new RecordingProfileConfiguration
                {
                    IsEnabled = defaultCameraConfigurationUserSettings.UseMotionRecording && camera.Device.SupportsMotion,
                    Schedule = null,
                    UseMobileNotification = defaultCameraConfigurationUserSettings.UseMotionMobileNotification && camera.Device.SupportsMotion,
                    UseRaiseAlarm = defaultCameraConfigurationUserSettings.UseMotionRaiseAlarm && camera.Device.SupportsMotion
                },
                ObjectDetection = new RecordingProfileConfiguration
                {
                    IsEnabled = defaultCameraConfigurationUserSettings.UseObjectRecording && camera.Device.SupportsObjectDetection,
                    Schedule = null,
                    UseMobileNotification = defaultCameraConfigurationUserSettings.UseObjectMobileNotification && camera.Device.SupportsObjectDetection,
                    UseRaiseAlarm = defaultCameraConfigurationUserSettings.UseObjectRaiseAlarm && camera.Device.SupportsObjectDetection
                }
            };

            // Null for cameras without image health support, which makes ConfigureImageHealthAsync
            // report success without calling the server.
            var imageHealthConfiguration = camera.Device.SupportsImageHealth ? new ImageHealthCameraSettingsDto
            {
                BlockRaiseAlarmEnabled = defaultCameraConfigurationUserSettings.UseImageHealthBlockedRaiseAlarm,
                BlockMobileNotificationEnabled = defaultCameraConfigurationUserSettings.UseImageHealthBlockedMobileNotification,
                BlurRaiseAlarmEnabled = defaultCameraConfigurationUserSettings.UseImageHealthBlurredRaiseAlarm,
                BlurMobileNotificationEnabled = defaultCameraConfigurationUserSettings.UseImageHealthBlurredMobileNotification,
                RedirectRaiseAlarmEnabled = defaultCameraConfigurationUserSettings.UseImageHealthRedirectedRaiseAlarm,
                RedirectMobileNotificationEnabled = defaultCameraConfigurationUserSettings.UseImageHealthRedirectedMobileNotification,
                UnderExposureRaiseAlarmEnabled = defaultCameraConfigurationUserSettings.UseImageHealthUnderexposedRaiseAlarm,
                UnderExposureMobileNotificationEnabled = defaultCameraConfigurationUserSettings.UseImageHealthUnderexposedMobileNotification
            } : null;

            // Name and description start empty and are only filled from a site designer camera.
            // Without one, both steps return true and change nothing.
            var cameraConfiguration = new CameraConfiguration();

            // ApplySiteDesignerConfiguration changes the objects built above in place. It must
            // therefore run after they are created and before any configuration step reads them.
            if (camera.SelectedSiteDesignerDevice is SiteDesignerCamera siteDesignerCamera)
            {
                ApplySiteDesignerConfiguration(siteDesignerCamera, storageConfiguration, streamingProfileConfiguration, recordingMethodConfiguration, cameraConfiguration, siteDesignerSchedules);
            }

            // Precondition: CameraIdAfterAdd is set for every camera in AddedCameras; .Value
            // throws otherwise.
            var cameraIdDto = new CameraIdDto(wizardState.ServerId, camera.CameraIdAfterAdd.Value);

            // Both lookups log and return null on non-fatal errors. The storage and streaming
            // steps then record a failure for this camera instead of throwing.
            IReadOnlyDictionary<int, StorageIdentityDto> targetStorages = await TryGetStoragesAsync(cameraIdDto, CancellationToken.None);
            CameraMediaProfilesDto cameraMediaProfiles = await TryGetCameraMediaProfilesAsync(cameraIdDto, CancellationToken.None);

            // Each step adds at most one message here. Steps still run after earlier ones fail, so
            // a single camera can collect several messages.
            var errors = new List<string>();

            await TryConfigureAsync(() => ConfigureDisplayNameAsync(cameraIdDto, cameraConfiguration, CancellationToken.None), Resources.AddWizardViewModel_ConfigurationStepDisplayName, errors);

            await TryConfigureAsync(() => ConfigureDescriptionAsync(cameraIdDto, cameraConfiguration, CancellationToken.None), Resources.AddWizardViewModel_ConfigurationStepDescription, errors);

            await TryConfigureAsync(() => ConfigureOverlayTextAsync(cameraIdDto, wizardState.OverlayText, CancellationToken.None), Resources.AddWizardViewModel_ConfigurationStepOverlayText, errors);

            await TryConfigureAsync(() => ConfigureStreamingProfilesAsync(cameraIdDto, streamingProfileConfiguration, cameraMediaProfiles, CancellationToken.None), Resources.AddWizardViewModel_ConfigurationStepStreamingProfiles, errors);

            // Storage has its own wrapper because its step returns an AddCameraResultDto rather
            // than a bool. This lets GetStorageConfigurationError give MaximumVideoSourcesReached
            // its own message.
            await TryConfigureStorageAsync(() => ConfigureStorageAsync(cameraIdDto, storageConfiguration, targetStorages, camera.Device.ApiMode, CancellationToken.None), errors);

            // Runs after the streaming profile step, so the quality levels it writes into Record
            // actions are levels whose profiles were already sent.
            await TryConfigureAsync(() => ConfigureRecordingMethodAsync(cameraIdDto, recordingMethodConfiguration, CancellationToken.None), Resources.AddWizardViewModel_ConfigurationStepRecordingMethods, errors);

            await TryConfigureAsync(() => ConfigureImageHealthAsync(cameraIdDto, imageHealthConfiguration, CancellationToken.None), Resources.AddWizardViewModel_ConfigurationStepImageHealth, errors);

            // One failure entry per camera, with all its messages joined by a comma and a space.
            // The name falls back to the model when DisplayName is null.
            if (errors.Count > 0)
            {
                wizardState.ConfigurationFailures.Add(new ConfigurationFailure(
                    camera.DisplayName?.ToString() ?? camera.Model,
                    camera.DisplayAddress?.ToString(),
                    camera.MacAddress,
                    camera.Model,
                    string.Join(", ", errors)));
            }

            // Sent for every configured camera, including ones with failures. It reports the
            // intended recording methods, not what the server accepted.
            SendConfigurationTelemetry(camera, recordingMethodConfiguration);
        }

        /// <summary>
        /// Success adds nothing. Any other result is turned into a message by
        /// GetStorageConfigurationError. An exception that passes the IsNotFatal filter is logged
        /// and reported as the generic storage failure; other exceptions propagate and end the run.
        /// </summary>
        private static async Task TryConfigureStorageAsync(Func<Task<AddCameraResultDto>> configureAction, IList<string> errors)
        {
            try
            {
                AddCameraResultDto result = await configureAction();
                if (result != AddCameraResultDto.Success)
                {
                    errors.Add(GetStorageConfigurationError(result));
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to configure {Resources.AddWizardViewModel_ConfigurationStepStorage}. {ex}");
                errors.Add(Resources.AddWizardViewModel_ConfigurationResultBaseErrorMessage + " " + Resources.AddWizardViewModel_ConfigurationStepStorage);
            }
        }

        /// <summary>
        /// For bool steps, false and a non-fatal exception both add the generic failure text plus a
        /// space plus the step name. True adds nothing.
        /// </summary>
        private static async Task TryConfigureAsync(Func<Task<bool>> configureAction, string configurationStep, IList<string> errors)
        {
            try
            {
                if (!await configureAction())
                {
                    errors.Add(Resources.AddWizardViewModel_ConfigurationResultBaseErrorMessage + " " + configurationStep);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to configure {configurationStep}. {ex}");
                errors.Add(Resources.AddWizardViewModel_ConfigurationResultBaseErrorMessage + " " + configurationStep);
            }
        }

        /// <summary>
        /// Overwrites the video settings of the camera's High, Medium and Low media profiles with
        /// the configured levels and sends them in one update. Returns false when no profiles are
        /// known, when configured levels match none of the camera's profiles, or when the server
        /// reports a failed camera. Exceptions from either facade call are left to
        /// TryConfigureAsync.
        /// </summary>
        private async Task<bool> ConfigureStreamingProfilesAsync(CameraIdDto cameraIdDto, StreamingProfilesConfiguration streamingProfileConfiguration, CameraMediaProfilesDto profiles, CancellationToken ct)
        {
            // Fetched before the null check on profiles, so this call happens even when the step
            // then returns false. Only the first entry is used, and only as the fallback for the
            // audio flags.
            IReadOnlyList<MediaProfileConfigurationsDto> configurations = (await mediaProfileFacade.GetMediaProfileConfigurationsAsync(cameraIdDto.ServerId, ct, new[] { cameraIdDto.CameraId })).ToList();
            MediaProfileConfigurationsDto camera = configurations.FirstOrDefault();

            if (profiles == null)
            {
                Log.Warn($"No media profiles found for camera {cameraIdDto}. Skipping streaming profile configuration.");
                return false;
            }

            IDictionary<QualityLevel, CameraMediaProfileDto> profileByLevel = new Dictionary<QualityLevel, CameraMediaProfileDto>
            {
                { QualityLevel.High, profiles.HighProfile },
                { QualityLevel.Medium, profiles.MediumProfile },
                { QualityLevel.Low, profiles.LowProfile }
            };

            var updatedProfilesByLevel = new Dictionary<QualityLevel, CameraMediaProfileDto>();

            foreach (KeyValuePair<QualityLevel, CameraMediaProfileDto> kvp in profileByLevel)
            {
                // A level the camera lacks (null profile) is skipped, and so is a level the
                // configuration does not mention. Without a site designer plan, no level is
                // configured and nothing is updated.
                if (kvp.Value == null)
                {
                    continue;
                }

                if (!streamingProfileConfiguration.StreamingProfiles.TryGetValue(kvp.Key, out StreamingProfileConfiguration profileConfig))
                {
                    continue;
                }

                // Builds the new video profile from the existing one and the configured encoding,
                // frame rate, resolution, compression and zipstream strength.
                VideoProfileDto updatedVideoProfile = kvp.Value.VideoProfile.With(
                    profileConfig.Encoding,
                    profileConfig.FrameRate,
                    profileConfig.Resolution,
                    profileConfig.Compression,
                    profileConfig.ZipStreamStrength);

                updatedProfilesByLevel.Add(kvp.Key, kvp.Value.With(videoProfile: updatedVideoProfile));

                // Average bitrate goes out as a separate request for this profile, before the
                // media profile update below, using the original MediaProfileId. A
                // CommunicationException there is only logged and does not make this step return
                // false.
                if (profileConfig.AverageBitrateConfiguration?.IsEnabled == true)
                {
                    await ConfigureAverageBitrateOnContinuousAsync(cameraIdDto, profileConfig.AverageBitrateConfiguration, kvp.Value.MediaProfileId, ct);
                }
            }

            // An empty result covers two cases. If levels were configured but none matched an
            // existing profile, the step fails. If nothing was configured, it succeeds with
            // nothing to send. For example, a continuous profile configured at High on a camera
            // whose HighProfile is null returns false.
            if (updatedProfilesByLevel.Count == 0)
            {
                if (streamingProfileConfiguration.StreamingProfiles.Count > 0)
                {
                    Log.Warn($"Streaming profiles were configured but none matched existing quality levels for camera {cameraIdDto}.");
                    return false;
                }

                Log.Info($"No streaming profile changes for camera {cameraIdDto}. Skipping streaming profile configuration.");
                return true;
            }

            // Each audio flag resolves in order: the configured value, then the camera's current
            // setting, then false. For example, if the plan says RecordAudio false while the
            // camera currently records audio, false is sent.
            bool liveAudio = streamingProfileConfiguration.LiveAudio
                ?? camera?.LiveViewAudio
                ?? false;
            bool recordAudio = streamingProfileConfiguration.RecordAudio
                ?? camera?.RecordAudio
                ?? false;

            // Carries only the levels updated above; levels that were skipped are absent from the
            // dictionary.
            var update = new MediaProfileUpdateDto(
                cameraIdDto.ServerId,
                updatedProfilesByLevel,
                null,
                null,
                liveAudio,
                recordAudio,
                null);

            // A null reply counts as no failures. Any returned entry makes the step fail, and its
            // camera ids are logged.
            IReadOnlyList<UpdateFailedResultDto> failedResults = (await mediaProfileFacade.UpdateMediaProfilesAsync(new[] { update }, true, ct))?.ToList();
            if (failedResults != null && failedResults.Count > 0)
            {
                Log.Warn($"Failed to update media profiles for camera {cameraIdDto}. Failed camera IDs: {string.Join(", ", failedResults.Select(r => r.CameraId))}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null for an empty id or for an id not among the added schedules, for example
        /// when schedule creation was skipped because of a cancel. ConfigureRecordingMethodAsync
        /// treats null as keeping the rule's existing schedule.
        /// </summary>
        private static ScheduleDto GetScheduleOrDefault(IDictionary<string, ScheduleDto> siteDesignerSchedules, string siteDesignerScheduleID)
        {
            if (string.IsNullOrEmpty(siteDesignerScheduleID) || !siteDesignerSchedules.TryGetValue(siteDesignerScheduleID, out ScheduleDto scheduleDto))
            {
                return null;
            }

            return scheduleDto;
        }

        /// <summary>
        /// The rule refers to the added schedule by its id; null (no schedule) stays null.
        /// </summary>
        private static WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto ToScheduleConfigurationDto(ScheduleDto schedule)
        {
            return schedule == null ? null : new WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto(schedule.Id, null) { Name = schedule.Name };
        }

        /// <summary>
        /// Puts the site plan's settings for the camera over the user defaults: retention (whole days),
        /// name, description, audio, and the motion and continuous streaming profiles with their
        /// schedules. A profile is taken only when the plan gives encoding, resolution, compression and
        /// frame rate. Continuous recording uses the high quality level; motion recording uses it too when
        /// there is no continuous profile or both are equal, and the medium level otherwise. Average bitrate applies to the
        /// continuous profile only.
        /// </summary>
        private static void ApplySiteDesignerConfiguration(
            SiteDesignerCamera siteDesignerCamera,
            StorageConfiguration storageConfiguration,
            StreamingProfilesConfiguration streamingProfileConfiguration,
            RecordingMethodConfiguration recordingMethodConfiguration,
            CameraConfiguration cameraConfiguration,
            IDictionary<string, ScheduleDto> siteDesignerSchedules)
        {
            // Only the whole days of RetentionTime are kept: 2 days 12 hours becomes 2 days.
            // Anything under one day becomes null. The assignment always replaces the user's
            // default retention.
            storageConfiguration.RetentionTime = siteDesignerCamera.RetentionTime.Days > 0 ? TimeSpan.FromDays(siteDesignerCamera.RetentionTime.Days) : null;
            // Name and description are copied as they are. Null or whitespace values make the
            // later steps do nothing, so the camera keeps its current text.
            cameraConfiguration.DisplayName = siteDesignerCamera.Name;
            cameraConfiguration.Description = siteDesignerCamera.Description;
            // If the plan leaves these flags null, ConfigureStreamingProfilesAsync keeps the
            // camera's current audio settings.
            streamingProfileConfiguration.LiveAudio = siteDesignerCamera.LiveViewAudioEnabled;
            streamingProfileConfiguration.RecordAudio = siteDesignerCamera.RecordingAudioEnabled;

            StreamingProfileConfiguration continuous = null;
            if (siteDesignerCamera.ContinuousVideoEncoding.HasValue && siteDesignerCamera.ContinuousResolution != null &&
                siteDesignerCamera.ContinuousCompression != null && siteDesignerCamera.ContinuousFrameRate != null)
            {
                // Average bitrate is set only when both the enabled flag and the estimated
                // bandwidth are given. The maximum storage space uses the full RetentionTime, not
                // the whole-day value assigned to storage above.
                continuous = new StreamingProfileConfiguration
                {
                    Encoding = siteDesignerCamera.ContinuousVideoEncoding,
                    Resolution = siteDesignerCamera.ContinuousResolution,
                    Compression = siteDesignerCamera.ContinuousCompression,
                    FrameRate = siteDesignerCamera.ContinuousFrameRate,
                    AverageBitrateConfiguration = siteDesignerCamera.ContinuousAverageBitrateEnabled != null && siteDesignerCamera.ContinuousEstimatedBandwidth != null
                        ? new AverageBitrateConfiguration
                        {
                            IsEnabled = siteDesignerCamera.ContinuousAverageBitrateEnabled == true,
                            MaxStorageSpace = AcsCore.VapixMediaStreaming.AverageBitrateHelper.CalculateMaxStorageSpace(siteDesignerCamera.ContinuousEstimatedBandwidth.Value, siteDesignerCamera.RetentionTime)
                        }
                        : null
                };
                // The continuous profile always takes the High slot, and the continuous rule's
                // quality level is set to High to match.
                streamingProfileConfiguration.StreamingProfiles[QualityLevel.High] = continuous;
                recordingMethodConfiguration.Continuous.QualityLevel = QualityLevel.High;
            }

            if (siteDesignerCamera.MotionVideoEncoding.HasValue && siteDesignerCamera.MotionResolution != null &&
                siteDesignerCamera.MotionCompression != null && siteDesignerCamera.MotionFrameRate != null)
            {
                var motion = new StreamingProfileConfiguration
                {
                    Encoding = siteDesignerCamera.MotionVideoEncoding,
                    Resolution = siteDesignerCamera.MotionResolution,
                    Compression = siteDesignerCamera.MotionCompression,
                    FrameRate = siteDesignerCamera.MotionFrameRate
                };

                // Motion shares High when there is no continuous profile, or when the two are
                // equal under StreamingProfileConfigurationComparer. Otherwise motion takes
                // Medium.
                var motionLevel = continuous == null || new StreamingProfileConfigurationComparer().Equals(motion, continuous) ? QualityLevel.High : QualityLevel.Medium;
                // This guard only matters when motion equals continuous. The High slot then keeps
                // the continuous entry, which is the one carrying the average bitrate settings.
                if (!streamingProfileConfiguration.StreamingProfiles.ContainsKey(motionLevel))
                {
                    streamingProfileConfiguration.StreamingProfiles[motionLevel] = motion;
                }

                recordingMethodConfiguration.MotionDetection.QualityLevel = motionLevel;
            }

            // Both schedules resolve through the ids returned by AddSchedulesAsync. An empty or
            // unknown id gives null, which leaves the rule's current schedule in place.
            recordingMethodConfiguration.Continuous.Schedule = GetScheduleOrDefault(siteDesignerSchedules, siteDesignerCamera.ContinuousScheduleId);
            recordingMethodConfiguration.MotionDetection.Schedule = GetScheduleOrDefault(siteDesignerSchedules, siteDesignerCamera.MotionScheduleId);
        }

        /// <summary>
        /// Best-effort renaming. Empty or whitespace names are skipped, and non-fatal failures are
        /// only logged at info level, so device naming never adds an entry to
        /// ConfigurationFailures.
        /// </summary>
        private async Task ConfigureDeviceNameAsync(IdDto deviceIdDto, string name, CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            try
            {
                await deviceFacade.ChangeAuxDeviceNameAsync(deviceIdDto, name, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info($"Failed to set device name to '{name}' on {deviceIdDto}. {ex}");
            }
        }

        /// <summary>
        /// Returns true without calling the server when no description is set. A null reply and a
        /// non-fatal exception both count as failure; the exception is logged here, so
        /// TryConfigureAsync sees false instead of the exception.
        /// </summary>
        private async Task<bool> ConfigureDescriptionAsync(CameraIdDto cameraIdDto, CameraConfiguration cameraConfiguration, CancellationToken ct)
        {
            if (!string.IsNullOrWhiteSpace(cameraConfiguration.Description))
            {
                var changeCameraDescriptionDto = new ChangeCameraDescriptionDto(cameraIdDto.ServerId, cameraIdDto.CameraId, cameraConfiguration.Description);

                try
                {
                    return await cameraFacade.ChangeCameraDescriptionAsync(changeCameraDescriptionDto, ct) != null;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Info($"Failed to set description to '{cameraConfiguration.Description}' on {cameraIdDto}. {ex}");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Follows the same pattern as ConfigureDescriptionAsync, except that ChangeCameraNameAsync
        /// is called without the token.
        /// </summary>
        private async Task<bool> ConfigureDisplayNameAsync(CameraIdDto cameraIdDto, CameraConfiguration cameraConfiguration, CancellationToken ct)
        {
            if (!string.IsNullOrWhiteSpace(cameraConfiguration.DisplayName))
            {
                var changeCameraNameDto = new ChangeCameraNameDto(cameraIdDto.ServerId, cameraIdDto.CameraId, cameraConfiguration.DisplayName);

                try
                {
                    return await cameraFacade.ChangeCameraNameAsync(changeCameraNameDto) != null;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Info($"Failed to set display name to '{cameraConfiguration.DisplayName}' on {cameraIdDto}. {ex}");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Groups (server, device id) pairs by server and starts one communication-mode job per
        /// server. TryGetValue succeeds for every key, since the loop walks the dictionary's own
        /// keys.
        /// </summary>
        private async Task ConfigureHostnameForAllDevicesAsync(IEnumerable<(ServerId, int)> successfulDevices)
        {
            Dictionary<ServerId, List<int>> serverGroupedDevices = GetServerGroupedDevices(successfulDevices);

            foreach (ServerId server in serverGroupedDevices.Keys)
            {
                if (serverGroupedDevices.TryGetValue(server, out List<int> deviceIds))
                {
                    await ConfigureUseHostnameAsync(deviceIds, server, CancellationToken.None);
                }
            }
        }

        /// <summary>
        /// For example, [(A,1), (A,2), (B,5)] becomes {A: [1, 2], B: [5]}. Ids within a group keep
        /// their input order.
        /// </summary>
        private static Dictionary<ServerId, List<int>> GetServerGroupedDevices(IEnumerable<(ServerId, int)> successfulDevices)
        {
            return successfulDevices.GroupBy(x => x.Item1).ToDictionary(x => x.Key, x => x.Select(y => y.Item2).ToList());
        }

        /// <summary>
        /// Switches all listed devices of one server to IP communication mode in a single job, with
        /// the flag argument passed as false. Non-fatal errors are only logged, so one server's
        /// failure does not stop the others.
        /// </summary>
        private async Task ConfigureUseHostnameAsync(IReadOnlyList<int> deviceIds, ServerId serverId, CancellationToken ct)
        {
            try
            {
                var idDtos = deviceIds.Select(id => new IdDto(serverId, id)).ToList();
                await deviceCommunicationFacade.StartSwitchCommunicationModeToIpJobAsync(idDtos, false, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info("Failed to configure communication mode for ({0}). {1}", string.Join(", ", deviceIds), ex);
            }
        }

        /// <summary>
        /// Sets the overlay text for one camera and groups the per-id results by SetOverlayResult.
        /// OtherOverlayInUse is only logged and still counts as success, while Failed makes the
        /// step return false. Only CommunicationException is caught here; other exceptions reach
        /// TryConfigureAsync.
        /// </summary>
        private async Task<bool> ConfigureOverlayTextAsync(CameraIdDto cameraIdDto, string overlayText, CancellationToken ct)
        {
            try
            {
                var overlayTextPerSetResult = (await timeOverlayFacade.TrySetTimeOverlayAsync(new[] { cameraIdDto.AsIdDto() }, overlayText, ct))
                    .GroupBy(x => x.Result)
                    .ToDictionary(x => x.Key, x => x.Select(y => y.IdDto).ToList());

                if (overlayTextPerSetResult.TryGetValue(SetOverlayResult.OtherOverlayInUse, out List<IdDto> otherOverlays))
                {
                    Log.Info($"Unable to set overlay text on {string.Join(", ", otherOverlays)} since it already has one");
                }

                if (overlayTextPerSetResult.TryGetValue(SetOverlayResult.Failed, out List<IdDto> failedSetOverlay))
                {
                    Log.Warn($"Failed to set overlay to '{overlayText}' on {string.Join(", ", failedSetOverlay)}");
                    return false;
                }

                return true;
            }
            catch (CommunicationException ex)
            {
                Log.Warn($"Failed to set overlay to '{overlayText}' on {cameraIdDto}. {ex}");
                return false;
            }
        }

        /// <summary>
        /// Assigns the camera's recording storages with the chosen retention. A null storage map
        /// (the lookup failed) and a CommunicationException both return StorageLimitationExceeded,
        /// which becomes the generic storage message. An empty map returns Success with nothing
        /// sent, while a non-empty map that matches no storage is a failure.
        /// </summary>
        private async Task<AddCameraResultDto> ConfigureStorageAsync(CameraIdDto cameraIdDto, StorageConfiguration storageConfiguration, IReadOnlyDictionary<int, StorageIdentityDto> cameraStorageConfiguration, ApiMode apiMode, CancellationToken ct)
        {
            try
            {
                if (cameraStorageConfiguration == null)
                {
                    Log.Warn($"Could not retrieve storage configuration for camera {cameraIdDto}. Skipping storage configuration.");
                    return AddCameraResultDto.StorageLimitationExceeded;
                }

                // Resolves the preferred storage identities into (identity, storage) pairs, which
                // GetStorageUpdateDtos then matches by display name.
                IReadOnlyList<(StorageIdentityDto, StorageDto)> existingStorages = await storageFacade.GetOrCreateRecordingStoragesAsync(cameraIdDto.ServerId, cameraStorageConfiguration.Values.ToList(), CancellationToken.None);

                // Map a new recording storage set
                List<UpdatedCameraRecordingStorageDto> storageUpdates = GetStorageUpdateDtos(cameraStorageConfiguration, existingStorages, storageConfiguration.RetentionTime, apiMode);

                if (storageUpdates.Count == 0)
                {
                    if (cameraStorageConfiguration.Count > 0)
                    {
                        Log.Warn($"No matching storage found for camera {cameraIdDto}. Skipping storage update.");
                        return AddCameraResultDto.StorageLimitationExceeded;
                    }

                    return AddCameraResultDto.Success;
                }

                UpdateCameraRecordingStorageResultDto updateResult = await cameraRecordingStorageService.UpdateCameraRecordingStoragesAsync(cameraIdDto.ServerId, storageUpdates, CancellationToken.None);

                // A null reply is reported as StorageLimitationExceeded. Any other non-success
                // result is passed on unchanged, so MaximumVideoSourcesReached keeps its own
                // message.
                if (updateResult == null || updateResult.AddCameraResultDto != AddCameraResultDto.Success)
                {
                    Log.Warn($"Failed to update recording storage for camera {cameraIdDto}. Result: {updateResult?.AddCameraResultDto}");
                    return updateResult?.AddCameraResultDto ?? AddCameraResultDto.StorageLimitationExceeded;
                }

                return AddCameraResultDto.Success;
            }
            catch (CommunicationException ex)
            {
                Log.Warn($"Could not retrieve storages for camera {cameraIdDto}. {ex}");
                return AddCameraResultDto.StorageLimitationExceeded;
            }
        }

        /// <summary>
        /// Returns the preferred storage for each int key; GetStorageUpdateDtos passes that key on
        /// as the first value of each update. Returns null after logging a non-fatal failure.
        /// </summary>
        private async Task<IReadOnlyDictionary<int, StorageIdentityDto>> TryGetStoragesAsync(CameraIdDto cameraIdDto, CancellationToken ct)
        {
            try
            {
                return await recordingStorageService.GetPreferredRecordingStorageAsync(cameraIdDto.ServerId, new[] { cameraIdDto.CameraId }, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not fetch storages: {ex}");
                return null;
            }
        }

        /// <summary>
        /// Only one camera id is requested, so only the first returned entry is used. Returns null
        /// for an empty reply or after a non-fatal error.
        /// </summary>
        private async Task<CameraMediaProfilesDto> TryGetCameraMediaProfilesAsync(CameraIdDto cameraIdDto, CancellationToken ct)
        {
            try
            {
                return (await mediaProfileFacade.GetCameraMediaProfilesAsync(new[] { cameraIdDto.AsIdDto() }, ct)).FirstOrDefault();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not fetch media profiles for camera {cameraIdDto}: {ex}");
                return null;
            }
        }

        /// <summary>
        /// Builds one update per entry in the preferred storage map, finding the storage by display
        /// name. If the match is a TelvonexRecorderDto and the mode is not ApiMode.ApiV2, the first
        /// non-recorder storage is used instead, chosen from all existing storages. Entries left
        /// without a storage are skipped with an info log.
        /// </summary>
        private static List<UpdatedCameraRecordingStorageDto> GetStorageUpdateDtos(IReadOnlyDictionary<int, StorageIdentityDto> cameraStorageConfiguration, IReadOnlyList<(StorageIdentityDto Identity, StorageDto Storage)> existingStorages, TimeSpan? retentionTime, ApiMode apiMode)
        {
            var storageUpdates = new List<UpdatedCameraRecordingStorageDto>();

            foreach (KeyValuePair<int, StorageIdentityDto> mapItem in cameraStorageConfiguration)
            {
                // When several existing storages share a display name, the first pair in
                // existingStorages wins.
                StorageDto storage = existingStorages.Where(x => x.Identity.DisplayName == mapItem.Value.DisplayName).Select(x => x.Storage).FirstOrDefault();

                if (storage is TelvonexRecorderDto && apiMode != ApiMode.ApiV2)
                {
                    storage = existingStorages.Select(x => x.Storage).FirstOrDefault(x => x is not TelvonexRecorderDto);
                }

                if (storage == null)
                {
                    Log.Info($"No camera recording storage found for {mapItem.Value.DisplayName}. Skipping storage configuration for camera {mapItem.Key}.");
                    continue;
                }

                // Given the replacement rule above, this can only be true when apiMode is ApiV2.
                bool useEdgeStorage = storage is TelvonexRecorderDto;

                // Only the map key, the storage id, the retention and the edge flag vary between
                // updates; the other positional values are the same for every entry.
                storageUpdates.Add(new UpdatedCameraRecordingStorageDto(
                        mapItem.Key,
                        null,
                        storage.StorageRecord.Id,
                        retentionTime,
                        false,
                        useEdgeStorage,
                        false,
                        true,
                        null));
            }

            return storageUpdates;
        }

        /// <summary>
        /// Sends one average bitrate update for the given media profile, marked as a continuous
        /// recording change. Only CommunicationException is caught and logged, and it does not
        /// change the caller's result.
        /// </summary>
        private async Task ConfigureAverageBitrateOnContinuousAsync(CameraIdDto cameraIdDto, AverageBitrateConfiguration averageBitrateConfiguration, int mediaProfileId, CancellationToken ct)
        {
            try
            {
                var averageBitrateSettingsDto = new AverageBitrateDto
                {
                    IsEnabled = averageBitrateConfiguration.IsEnabled,
                    MaxStorageSpace = averageBitrateConfiguration.MaxStorageSpace
                };

                var averageBitrateUpdateDto = new AverageBitrateUpdateDto(
                    cameraIdDto.ServerId,
                    cameraIdDto.CameraId,
                    mediaProfileId,
                    averageBitrateSettingsDto,
                    RecordingMethodChangeType.Continuous);

                await averageBitrateFacade.UpdateAverageBitratesAsync(new[] { averageBitrateUpdateDto }, ct);
            }
            catch (CommunicationException ex)
            {
                Log.Warn($"Failed to update average bitrate on camera {cameraIdDto}. {ex}");
            }
        }

        /// <summary>
        /// Reads the camera's current recording rules, edits them in place and writes the non-null
        /// ones back in one call. IsEnabled on each present rule is always overwritten. The
        /// schedule changes only when one was chosen, and the first Record action's quality changes
        /// only when a level is set. Notification and alarm actions are synced on the object and
        /// motion rules only.
        /// </summary>
        private async Task<bool> ConfigureRecordingMethodAsync(CameraIdDto cameraIdDto, RecordingMethodConfiguration recordingMethodConfiguration, CancellationToken ct)
        {
            try
            {
                CameraRecordingSettingsDto cameraRecordingSettingsDto = (await ruleFacade.GetCameraRecordingSettingsAsync(new[] { cameraIdDto.AsIdDto() }, ct)).FirstOrDefault();

                // Missing settings count as a failed step, and nothing is written.
                if (cameraRecordingSettingsDto == null)
                {
                    Log.Warn($"No recording settings found for camera {cameraIdDto}. Skipping recording method configuration.");
                    return false;
                }

                if (cameraRecordingSettingsDto.ObjectDetection != null)
                {
                    cameraRecordingSettingsDto.ObjectDetection.IsEnabled = recordingMethodConfiguration.ObjectDetection.IsEnabled;
                    // A null configured schedule keeps the schedule already on the rule.
                    cameraRecordingSettingsDto.ObjectDetection.Schedule = ToScheduleConfigurationDto(recordingMethodConfiguration.ObjectDetection.Schedule) ?? cameraRecordingSettingsDto.ObjectDetection.Schedule;

                    if (recordingMethodConfiguration.ObjectDetection.QualityLevel.HasValue)
                    {
                        // Only the first Record action is changed. If it is not a RecordActionDto,
                        // the cast yields null and its level stays as it is.
                        var recordAction = cameraRecordingSettingsDto.ObjectDetection.Actions.FirstOrDefault(action => action.ActionType == ActionType.Record) as RecordActionDto;
                        if (recordAction != null)
                        {
                            recordAction.QualityLevel = recordingMethodConfiguration.ObjectDetection.QualityLevel.Value;
                        }
                    }

                    // The string literals are the trigger name and id. ApplyRaiseAlarmAction
                    // builds the alarm title from the id, giving 'PredefinedObjectDetection' here.
                    ApplyMobileNotificationAction(cameraRecordingSettingsDto.ObjectDetection, recordingMethodConfiguration.ObjectDetection, cameraIdDto.CameraId, "Object detection");
                    ApplyRaiseAlarmAction(cameraRecordingSettingsDto.ObjectDetection, recordingMethodConfiguration.ObjectDetection, "ObjectDetection", "Object detection");
                }

                if (cameraRecordingSettingsDto.MotionDetection != null)
                {
                    cameraRecordingSettingsDto.MotionDetection.IsEnabled = recordingMethodConfiguration.MotionDetection.IsEnabled;
                    cameraRecordingSettingsDto.MotionDetection.Schedule = ToScheduleConfigurationDto(recordingMethodConfiguration.MotionDetection.Schedule) ?? cameraRecordingSettingsDto.MotionDetection.Schedule;

                    if (recordingMethodConfiguration.MotionDetection.QualityLevel.HasValue)
                    {
                        var recordAction = cameraRecordingSettingsDto.MotionDetection.Actions.FirstOrDefault(action => action.ActionType == ActionType.Record) as RecordActionDto;
                        if (recordAction != null)
                        {
                            recordAction.QualityLevel = recordingMethodConfiguration.MotionDetection.QualityLevel.Value;
                        }
                    }

                    ApplyMobileNotificationAction(cameraRecordingSettingsDto.MotionDetection, recordingMethodConfiguration.MotionDetection, cameraIdDto.CameraId, "Motion detection");
                    ApplyRaiseAlarmAction(cameraRecordingSettingsDto.MotionDetection, recordingMethodConfiguration.MotionDetection, "MotionDetection", "Motion detection");
                }

                // The continuous rule gets no mobile notification or alarm changes; its other
                // actions stay as read.
                if (cameraRecordingSettingsDto.Continuous != null)
                {
                    cameraRecordingSettingsDto.Continuous.IsEnabled = recordingMethodConfiguration.Continuous.IsEnabled;
                    cameraRecordingSettingsDto.Continuous.Schedule = ToScheduleConfigurationDto(recordingMethodConfiguration.Continuous.Schedule) ?? cameraRecordingSettingsDto.Continuous.Schedule;

                    if (recordingMethodConfiguration.Continuous.QualityLevel.HasValue)
                    {
                        var recordAction = cameraRecordingSettingsDto.Continuous.Actions.FirstOrDefault(action => action.ActionType == ActionType.Record) as RecordActionDto;
                        if (recordAction != null)
                        {
                            recordAction.QualityLevel = recordingMethodConfiguration.Continuous.QualityLevel.Value;
                        }
                    }
                }

                // Rules the server did not return are filtered out before the update, so only
                // rules that exist are written.
                var rules = new List<RuleDto> { cameraRecordingSettingsDto.Continuous, cameraRecordingSettingsDto.MotionDetection, cameraRecordingSettingsDto.ObjectDetection };

                await ruleFacade.UpdateRecordingSettingsRulesAsync(rules.Where(r => r != null).ToList(), new[] { cameraIdDto }, ct);

                return true;
            }
            catch (CommunicationException ex)
            {
                // Only CommunicationException is handled here. Other exceptions reach
                // TryConfigureAsync, which also reports the step as failed when IsNotFatal
                // matches.
                Log.Info("Connection issues when configuring recording method.", ex);
                return false;
            }
        }

        /// <summary>
        /// Null settings mean the camera lacks image health support, so the step succeeds without a
        /// server call.
        /// </summary>
        private async Task<bool> ConfigureImageHealthAsync(CameraIdDto cameraIdDto, ImageHealthCameraSettingsDto imageHealthConfiguration, CancellationToken ct)
        {
            if (imageHealthConfiguration == null)
            {
                return true;
            }

            try
            {
                await imageHealthService.UpdateCameraSettingsAsync(cameraIdDto.ServerId, cameraIdDto.CameraId, imageHealthConfiguration, ct);
                return true;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to update image health settings for camera {0}. Exception: {1}", cameraIdDto.CameraId, ex);
                return false;
            }
        }

        /// <summary>
        /// Makes the rule's mobile notification actions match the flag. When enabled, one is added
        /// only if none exists, so repeated runs do not duplicate it. When disabled, every existing
        /// one is removed. A null trigger name becomes an empty string.
        /// </summary>
        private static void ApplyMobileNotificationAction(RuleDto rule, RecordingProfileConfiguration config, int? cameraId, string triggerSourceName)
        {
            if (config.UseMobileNotification)
            {
                if (!rule.Actions.Any(a => a.ActionType == ActionType.MobileNotification))
                {
                    rule.Actions.Add(new MobileAppNotificationActionDto(
                        null,
                        null,
                        triggerSourceName ?? "",
                        cameraId));
                }
            }
            else
            {
                // Remove any existing mobile notification action
                foreach (var action in rule.Actions.Where(a => a.ActionType == ActionType.MobileNotification).ToList())
                {
                    // The items come from a ToList copy taken first, so removing from Actions here
                    // does not disturb the enumeration.
                    rule.Actions.Remove(action);
                }
            }
        }

        /// <summary>
        /// Same add-or-remove rule for RaiseAlarm actions. A new alarm is titled 'Predefined' plus
        /// triggerSourceId, for example 'PredefinedMotionDetection', and described by the trigger
        /// name.
        /// </summary>
        private static void ApplyRaiseAlarmAction(RuleDto rule, RecordingProfileConfiguration config, string triggerSourceId, string triggerSourceName)
        {
            if (config.UseRaiseAlarm)
            {
                if (!rule.Actions.Any(a => a.ActionType == ActionType.RaiseAlarm))
                {
                    rule.Actions.Add(new AlarmActionDto(null, null) { Title = "Predefined" + triggerSourceId, Description = triggerSourceName ?? "" });
                }
            }
            else
            {
                // Remove any existing raise alarm action
                foreach (var action in rule.Actions.Where(a => a.ActionType == ActionType.RaiseAlarm).ToList())
                {
                    rule.Actions.Remove(action);
                }
            }
        }

        /// <summary>
        /// Records the intended recording methods for each camera. The event id is the MAC address
        /// and the device's video view token joined by a colon. Motion and object entries are added
        /// only for devices that support them, so a missing entry means unsupported rather than
        /// disabled.
        /// </summary>
        private static void SendConfigurationTelemetry(IDiscoveredDeviceViewModel camera, RecordingMethodConfiguration recordingMethodConfiguration)
        {
            var properties = new TelemetryProperties
            {
                { TelemetryProperty.EventId, camera.MacAddress + ":" + camera.Device.VideoViewToken },
                { TelemetryProperty.ConfigurationWizardRecordingMethodContinuous, recordingMethodConfiguration.Continuous.IsEnabled.ToString() }
            };

            if (camera.Device.SupportsMotion)
            {
                properties.Add(TelemetryProperty.ConfigurationWizardRecordingMethodMotionDetection, recordingMethodConfiguration.MotionDetection.IsEnabled.ToString());
            }

            if (camera.Device.SupportsObjectDetection)
            {
                properties.Add(TelemetryProperty.ConfigurationWizardRecordingMethodObjectDetection, recordingMethodConfiguration.ObjectDetection.IsEnabled.ToString());
            }

            Telemetry.Event(TelemetryCategory.EventTemplates, "RecordingMethod", properties);
        }
    }
}
