/*
 * Lets the user edit one recording method (motion, continuous or manual) as a single set of values
 * shared by one or more cameras. SetConfiguration is the entry point: it keeps the cameras that
 * support the method, rebuilds the profile and schedule lists, and reduces each camera's rule to
 * one common value per field, using null or -1 where the cameras disagree. For motion it also
 * starts background checks for the motion detection page, the VMD version and legacy cameras that
 * can be upgraded. The fields selectedCamera and upgradeableCameraModels are filled there and
 * later read by the commands. The commands open the schedule editor, open the motion settings
 * dialog, and run the upgrade flow: a warning box, then a progress dialog, then a result box.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using WindowsClientApi.Video.MotionDetection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using AcsCore.VapixMediaStreaming;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using CA.Core.FeatureToggling;
using CA.Core.Properties;
using Client.Common.UI.ValidationRules;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.MotionDetection;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Configuration.Rules.Scheduling;
using Client.Configuration.Rules.Scheduling.UI;
using Client.Properties;
using JetBrains.Annotations;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.LegacyVmd;

namespace Client.Configuration.Rules
{
    public class RecordingSettingsControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Called once per Add or Edit so that each dialog gets a new editor view model.
        /// </summary>
        private readonly Func<ScheduleEditorDialogViewModel> scheduleEditorDialogViewModelProvider;
        private readonly IScheduleService scheduleService;
        private readonly IMotionDetectionVersionChecker motionDetectionVersionChecker;
        private readonly IViewService viewService;
        private readonly IVmdVersionFacade vmdVersionFacade;
        private readonly IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade;
        private readonly IProgressService progressService;
        private readonly IAnalyticscgFacade analyticscgFacade;
        private readonly IMotionDetectionConfigurationFacade motionDetectionConfigurationFacade;
        /// <summary>
        /// Set only when exactly one supported camera is configured and null otherwise. Null
        /// disables the motion settings command and makes the page and VMD lookups return at once.
        /// </summary>
        private CameraRecordModel? selectedCamera;
        /// <summary>
        /// Written only by UpdateMotionDetectionVersion and read by the upgrade command. If that
        /// check throws before its assignment, the list from the previous run stays in place.
        /// </summary>
        private IReadOnlyList<CameraRecordModel> upgradeableCameraModels;

        public RecordingSettingsControlViewModel(Func<ScheduleEditorDialogViewModel> scheduleEditorDialogViewModelProvider,
            RecordingMethodType recordingMethodType,
            IScheduleService scheduleService,
            IMotionDetectionVersionChecker motionDetectionVersionChecker,
            IViewService viewService,
            IVmdVersionFacade vmdVersionFacade,
            IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade,
            IProgressService progressService,
            IAnalyticscgFacade analyticscgFacade,
            IMotionDetectionConfigurationFacade motionDetectionConfigurationFacade)
        {
            this.scheduleEditorDialogViewModelProvider = scheduleEditorDialogViewModelProvider;
            this.scheduleService = scheduleService;
            this.motionDetectionVersionChecker = motionDetectionVersionChecker;
            this.viewService = viewService;
            this.vmdVersionFacade = vmdVersionFacade;
            this.motionDetectionConfigurationPageFacade = motionDetectionConfigurationPageFacade;
            this.progressService = progressService;
            this.analyticscgFacade = analyticscgFacade;
            this.motionDetectionConfigurationFacade = motionDetectionConfigurationFacade;
            RecordingMethodType = recordingMethodType;
            Profiles = new ConcurrentObservableCollection<string>();
            Schedules = new ConcurrentObservableCollection<ScheduleConfigurationModel>();
            // When we can't find a common value for boolean fields we leave the value empty. This value can then be changed as a tri-state checkbox.
            IsRuleEnabled = null;
            IsRaisingAlarm = null;
            PrebufferTime = -1;
            PostbufferTime = -1;
            TriggerPeriodTime = -1;
            // The Can* predicates read selectedCamera, SelectedSchedule and Schedules, so the
            // commands follow whatever the last SetConfiguration or schedule refresh left behind.
            EditScheduleCommand = new RelayCommandAsync(EditScheduleAsync, CanEditSchedule);
            AddScheduleCommand = new RelayCommandAsync(AddScheduleAsync, CanAddSchedule);
            EditMotionSettingsCommand = new RelayCommandAsync(EditMotionSettingsAsync, CanEditMotionSettings);
            UpgradeMotionDetectionCommand = new RelayCommandAsync(UpgradeMotionDetectionCommandAsync);
            // Must run after RecordingMethodType is assigned, because the title is chosen from it.
            // SetTitle throws for any value other than Motion, Continuous or Manual.
            SetTitle();
            // TriggerPeriodTime must lie between 5 and 60. The extra list holds -1, the value used
            // when the cameras have no common trigger period, so that marker is handed to the rule
            // separately from the range.
            RegisterValidators(
                () => TriggerPeriodTime, 
                new MinMaxIntegerValidationRule(
                    Resources.RecordingSettingsControlViewModel_Enter_a_number_between_5_and_60, 
                    5,
                    60,
                    new List<int> { -1 }));           
        }

        #region Events
        public event EventHandler? SchedulesUpdated;

        public event EventHandler? SelectedProfileUpdated;

        public event EventHandler? AverageBitrateUpdated;
        #endregion

        #region Commands
        public ICommand EditScheduleCommand { get; }
        public ICommand AddScheduleCommand { get; }
        public ICommand EditMotionSettingsCommand { get; }
        public ICommand UpgradeMotionDetectionCommand { get; }
        #endregion

        #region Properties
        /// <summary>
        /// UpgradeButtonVisibility has no stored value, so this setter raises its change
        /// notification, but only when the method type actually changes.
        /// </summary>
        public RecordingMethodType RecordingMethodType
        {
            get => Get<RecordingMethodType>();
            set
            {
                RecordingMethodType prev = Get<RecordingMethodType>();
                Set(value);
                if (prev != value)
                {
                    OnPropertyChanged(nameof(UpgradeButtonVisibility));
                }
            }
        }

        public string Title
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// This is false when none of the cameras supports the selected recording method.
        /// </summary>
        public bool IsConfigurable
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowMotionNotSupported
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsValidVmdVersion
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Plain auto property with no change notification. SetConfiguration fills it only for
        /// continuous recording, and it is one of the inputs needed to build the bitrate
        /// information text.
        /// </summary>
        public int? MaxAverageBitrate { get; set; }

        public TimeSpan? RetentionTime { get; set; }

        public bool? IsRuleEnabled
        {
            get => Get<bool?>();
            set => Set(value);
        }

        public bool ShowAdvancedSettings
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<string> Profiles
        {
            get => Get<IConcurrentObservableCollection<string>>();
            set => Set(value);
        }

        /// <summary>
        /// SelectedProfileUpdated is raised on every assignment, even when the value is unchanged.
        /// Each SetConfiguration call therefore raises it.
        /// </summary>
        public string? SelectedProfile
        {
            get => Get<string?>();
            set
            {
                Set(value);
                SelectedProfileUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public int PrebufferTime
        {
            get => Get<int>();
            set => Set(value);
        }

        public int PostbufferTime
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool ShowAdvanced
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Null means the selected cameras disagree. The show flag is recomputed before listeners
        /// are told about the change.
        /// </summary>
        public bool? AverageBitrateEnabled
        {
            get => Get<bool?>();
            set
            {
                Set(value);
                SetShowAverageBitrateInformation();
                AverageBitrateUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// -1 means no common storage value, and that hides the bitrate information. Each
        /// assignment rebuilds both the show flag and the text.
        /// </summary>
        public int AverageBitrateStorage
        {
            get => Get<int>();
            set
            {
                Set(value);
                SetShowAverageBitrateInformation();
                SetAverageBitrateInformation();
            }
        }

        public bool ShowAverageBitrateInformation
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string? AverageBitrateInformation
        {
            get => Get<string?>();
            set => Set(value);
        }

        public string? AverageBitrateWarning
        {
            get => Get<string?>();
            set => Set(value);
        }

        public bool? IsRaisingAlarm
        {
            get => Get<bool?>();
            set => Set(value);
        }

        public bool IsScheduleLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<ScheduleConfigurationModel> Schedules
        {
            get => Get<IConcurrentObservableCollection<ScheduleConfigurationModel>>();
            set => Set(value);
        }

        public ScheduleConfigurationModel? SelectedSchedule
        {
            get => Get<ScheduleConfigurationModel?>();
            set => Set(value);
        }

        public int TriggerPeriodTime
        {
            get => Get<int>();
            set => Set(value);
        }

        public IMotionDetectionConfigurationPageDto? MotionDetectionConfigurationPage
        {
            get => Get<IMotionDetectionConfigurationPageDto?>();
            private set => Set(value);
        }

        public bool IsProfileSelectionEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Visible only when three things hold: the method is Motion, the feature flag is on, and
        /// the last upgrade check found at least one upgradeable camera. The two setters above
        /// raise the change notification. The flag property raises none.
        /// </summary>
        public Visibility UpgradeButtonVisibility => RecordingMethodType == RecordingMethodType.Motion
                                                     && IsMotionDetectionUpgradeEnabled
                                                     && IsMotionDetectionUpgradeable
                                                         ? Visibility.Visible
                                                         : Visibility.Collapsed;

        public bool IsMotionDetectionUpgradeable
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                bool prev = Get<bool>();
                Set(value);
                
                if (prev != value)
                {
                    OnPropertyChanged(nameof(UpgradeButtonVisibility));
                }
            }
        }

        public bool IsMotionDetectionUpgradeEnabled => DevelopmentFeatures.EnableMotionDetectionUpgrade;

        #endregion

        #region Public methods

        /// <summary>
        /// The order of steps matters here. PopulateProfiles and PopulateSchedules must run before
        /// the common profile and schedule are resolved, because those are looked up in the freshly
        /// built Profiles and Schedules lists.
        /// </summary>
        public void SetConfiguration(IEnumerable<CameraRecordModel> cameraModels,
                                     IEnumerable<ScheduleConfigurationModel> schedules)
        {
            // Only the motion method filters cameras, keeping those with motion detection. Every
            // camera counts as supported for continuous and manual recording.
            List<CameraRecordModel> supported = RecordingMethodType == RecordingMethodType.Motion
                                                    ? cameraModels.Where(c => c.Camera.Capabilities.HasMotionDetection).ToList()
                                                    : cameraModels.ToList();

            ShowMotionNotSupported = RecordingMethodType == RecordingMethodType.Motion
                                     && cameraModels.Any(c => !c.Camera.Capabilities.HasMotionDetection);

            // Always true for Motion and Manual. For Continuous it is true only if at least one
            // camera supports average bitrate.
            ShowAdvanced = RecordingMethodType == RecordingMethodType.Motion ||
                           (RecordingMethodType == RecordingMethodType.Manual ||
                            (RecordingMethodType == RecordingMethodType.Continuous && supported.Any(RecordingMethodHelper.SupportsAverageBitrate)));

            selectedCamera = supported.Count == 1 ? supported[0] : null;

            IsConfigurable = supported.Any();

            // With no supported camera, each field is reset to its empty marker and nothing else
            // is loaded. That includes the upgrade flag, which hides the upgrade button.
            if (IsConfigurable is false)
            {
                IsRuleEnabled = false;
                SelectedProfile = null;
                PrebufferTime = -1;
                PostbufferTime = -1;
                IsRaisingAlarm = false;
                TriggerPeriodTime = -1;
                AverageBitrateEnabled = false;
                AverageBitrateStorage = -1;
                RetentionTime = null;
                MaxAverageBitrate = null;
                SelectedSchedule = ScheduleConfigurationModel.NullSchedule;
                IsProfileSelectionEnabled = false;
                IsMotionDetectionUpgradeable = false;
                return;
            }

            PopulateProfiles(supported.Select(c => c.MediaProfileContainer));
            PopulateSchedules(schedules);
            // Returns one entry per supported camera. An entry is null when a camera has no rule
            // for this method, and the common-value helpers take those nulls in.
            List<RuleModel?> ruleModels = RecordingMethodHelper.GetRuleModels(supported.Select(c => c.RecordingInformation), RecordingMethodType).ToList();

            // Takes the first record action of each rule. The entry is null when the rule is
            // missing or has no record action, so the list stays aligned with ruleModels.
            List<RecordActionModel> recordActions = ruleModels.Select(r => r?.Actions?.FirstOrDefault(action => action is RecordActionModel) as RecordActionModel).ToList();

            // Both lookups are started and not awaited, so they run alongside the rest of this
            // method and set their properties whenever they finish. Both do nothing when
            // selectedCamera is null.
            SetMotionDetectionConfigurationPageAsync(selectedCamera).CrashOnFaulted("", "SetConfiguration");
            SetIsValidVmdVersionAsync(selectedCamera).CrashOnFaulted("", "SetConfiguration");

            IsRuleEnabled = RecordingMethodHelper.GetCommonIsEnabled(ruleModels, RecordingMethodType);
            SelectedProfile = RecordingMethodHelper.GetCommonProfile(recordActions, Profiles);
            PrebufferTime = RecordingMethodHelper.GetCommonPrebufferTime(recordActions);
            PostbufferTime = RecordingMethodHelper.GetCommonPostbufferTime(recordActions);
            IsRaisingAlarm = RecordingMethodHelper.GetCommonIsRaisingAlarm(ruleModels);
            TriggerPeriodTime = RecordingMethodHelper.GetCommonTriggerPeriodTime(ruleModels);
            // Resolved against the Schedules list just rebuilt by PopulateSchedules, so the
            // selection is an entry the list actually contains.
            SelectedSchedule = GetCommonSchedule(ruleModels);
            // Profile selection is enabled when at least one supported camera is neither a
            // DeviceFamily nor a Speaker product.
            IsProfileSelectionEnabled = supported.Any(model => model.Camera.Device.ProductType != ProductType.DeviceFamily
                                                               && model.Camera.Device.ProductType != ProductType.Speaker);
            // RetentionTime and MaxAverageBitrate are plain properties set after the
            // AverageBitrateEnabled and Storage setters have already run. That is why the
            // information text and show flag are computed again here, once all four inputs are in
            // place.
            if (RecordingMethodType == RecordingMethodType.Continuous)
            {
                RetentionTime = RecordingMethodHelper.GetCommonRetentionTime(supported);
                AverageBitrateEnabled = RecordingMethodHelper.GetCommonIsAbrEnabled(supported);
                AverageBitrateStorage = RecordingMethodHelper.GetCommonAverageBitrateStorage(supported);
                MaxAverageBitrate = RecordingMethodHelper.GetCommonMaxAverageBitrate(supported);
                SetAverageBitrateInformation();
                SetShowAverageBitrateInformation();
                SetAverageBitrateWarning(supported);
            }

            if (RecordingMethodType == RecordingMethodType.Motion)
            {
                // This is an async void call and is not awaited. The upgrade flag is set later,
                // when the version checks finish.
                UpdateMotionDetectionVersion(supported);
            }
        }

        /// <summary>
        /// Keeps the current selection across a list rebuild by matching both Id and ServerId. For
        /// example, if schedule 7 on server S is selected and still exists after the refresh, it
        /// stays selected. Otherwise the NullSchedule entry is selected.
        /// </summary>
        public void UpdateScheduleList(IEnumerable<ScheduleConfigurationModel> allSchedules)
        {
            int? selectedScheduleId = SelectedSchedule?.Id;
            ServerId? selectedServerId = SelectedSchedule?.ServerId;

            PopulateSchedules(allSchedules);

            if (selectedScheduleId == null)
            {
                SelectedSchedule = ScheduleConfigurationModel.NullSchedule;
                return;
            }

            ScheduleConfigurationModel? requested = Schedules.FirstOrDefault(s => s.Id == selectedScheduleId && s.ServerId == selectedServerId);
            SelectedSchedule = requested ?? ScheduleConfigurationModel.NullSchedule;
        }

        /// <summary>
        /// Unlike the overload above, this one ignores the current selection and derives the common
        /// schedule again from the given cameras' rules.
        /// </summary>
        public void UpdateScheduleList(IEnumerable<ScheduleConfigurationModel> allSchedules, IEnumerable<CameraRecordModel> selectedCameras)
        {
            PopulateSchedules(allSchedules);
            List<RuleModel?> ruleModels = RecordingMethodHelper.GetRuleModels(selectedCameras.Select(c => c.RecordingInformation), RecordingMethodType).ToList();
            SelectedSchedule = GetCommonSchedule(ruleModels);
        }

        /// <summary>
        /// Only the first camera that triggers a warning decides the text, and an unlimited
        /// retention time is checked before MJPEG. For example, with two cameras, one with no
        /// retention limit and one using an MJPEG profile, the unlimited-retention warning is the
        /// one shown.
        /// </summary>
        public void SetAverageBitrateWarning(IReadOnlyList<CameraRecordModel> cameraRecordModels)
        {
            if (RecordingMethodType == RecordingMethodType.Continuous)
            {
                // When the cameras disagree (null), only cameras that have average bitrate enabled
                // themselves are checked. When it is true, every camera that supports average
                // bitrate is checked.
                if (AverageBitrateEnabled is null || AverageBitrateEnabled == true)
                {
                    foreach (CameraRecordModel cameraRecordModel in cameraRecordModels.Where(c => RecordingMethodHelper.SupportsAverageBitrate(c) && 
                                                                                                  (AverageBitrateEnabled == true || (c.AverageBitrate?.IsEnabled ?? false))))
                    {
                        if (cameraRecordModel.RecordingInformation.RetentionTime == null)
                        {
                            AverageBitrateWarning = Resources.RecordingSettingsControl_AverageBitrateNotApplicableForUnlimitedRetentionTime;
                            return;
                        }

                        // The quality taken from the selected profile wins. Without one, each
                        // camera's own continuous record action supplies the quality level.
                        QualityLevel? recordingQuality = RecordingMethodHelper.TryGetSelectedRecordingQuality(SelectedProfile);
                        if (recordingQuality is null)
                        {
                            ContinuousRecordSettingModel recordingSetting = cameraRecordModel.RecordingInformation.ContinuousRecordSetting;
                            RecordActionModel? recordAction = recordingSetting.Actions?.FirstOrDefault(action => action is RecordActionModel) as RecordActionModel;
                            recordingQuality = recordAction?.QualityLevel;
                        }

                        if (IsCameraProfileMjpeg(cameraRecordModel, recordingQuality))
                        {
                            AverageBitrateWarning = Resources.RecordingSettingsControl_AverageBitrateNotApplicableForMjpeg;
                            return;
                        }
                    }
                }
            }

            // Reached for any method other than continuous, when average bitrate is false, or when
            // no camera triggered a warning. Any earlier warning is cleared.
            AverageBitrateWarning = null;
        }

        /// <summary>
        /// Asks for the motion detection version of each camera, keeps the ones on VmdLegacy, then
        /// asks which of those can be upgraded. The result is mapped back to camera models for the
        /// upgrade command.
        /// </summary>
        private async void UpdateMotionDetectionVersion([NotNull] IReadOnlyList<CameraRecordModel> cameraModels)
        {
            bool isMotionDetectionUpgradeable = false;
            try
            {
                // Cameras without an Id are skipped. The server id is cast to Guid to build the id
                // DTO.
                IReadOnlyList<CameraIdDto> cameraIds = cameraModels
                                                       .Where(m => m.Camera.Id != null)
                                                       .Select(m => new CameraIdDto((Guid)m.Camera.ServerId, m.Camera.Id!.Value))
                                                       .ToList();
                IReadOnlyList<CameraIdDto> registeredForUpgradeCameras = (await motionDetectionConfigurationFacade.GetMotionDetectionVersionAsync(cameraIds))
                                                                         .Where(c => c.Item2 == MotionDetectionVersionDto.VmdLegacy)
                                                                         .Select(c => c.Item1)
                                                                         .ToList();
                IReadOnlyList<CameraIdDto> upgradeableCameras = await motionDetectionConfigurationFacade.GetUpgradableCamerasAsync(registeredForUpgradeCameras);
                List<CameraRecordModel> upgradeableModels;
                if (upgradeableCameras.Any())
                {
                    // Each model is matched by building a new CameraIdDto and using Contains on
                    // the returned list, so the match depends on how CameraIdDto defines equality.
                    upgradeableModels = cameraModels.Where(m => m.Camera.Id != null &&
                                                                upgradeableCameras.Contains(new CameraIdDto((Guid)m.Camera.ServerId, m.Camera.Id!.Value)))
                                                    .ToList();
                    isMotionDetectionUpgradeable = true;
                }
                else
                {
                    upgradeableModels = new List<CameraRecordModel>();
                }

                upgradeableCameraModels = upgradeableModels;
            }
            catch (Exception e)
            {
                Log.Warn("Unable to load motion detection version: {0}", e);
            }
            finally
            {
                // Runs even when a lookup throws. Any failure therefore leaves the upgrade button
                // hidden.
                IsMotionDetectionUpgradeable = isMotionDetectionUpgradeable;
            }
        }

        /// <summary>
        /// Updates the text only when both RetentionTime and MaxAverageBitrate are known. In any
        /// other case the previous text stays. The number is formatted with the invariant culture.
        /// </summary>
        private void SetAverageBitrateInformation()
        {
            if (RetentionTime is TimeSpan retentionTime && MaxAverageBitrate is int maxAverageBitrate)
            {
                AverageBitrateInformation =
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.RecordingSettingsControl_AverageBitrateInformation,
                        AverageBitrateHelper.CalculateAverageBitrate(AverageBitrateStorage, maxAverageBitrate, retentionTime));
            }
        }

        private void SetShowAverageBitrateInformation()
        {
            // The text is shown only when average bitrate is not explicitly off, storage is not
            // -1, and both RetentionTime and MaxAverageBitrate are set.
            ShowAverageBitrateInformation = (AverageBitrateEnabled is null || AverageBitrateEnabled == true) && AverageBitrateStorage != -1 && RetentionTime is not null && MaxAverageBitrate is not null;
        }

        /// <summary>
        /// A missing or unknown quality level, or a level with no media profile, counts as not
        /// MJPEG, so no warning is raised for it.
        /// </summary>
        private bool IsCameraProfileMjpeg(CameraRecordModel camera, QualityLevel? quality)
        {
            CameraMediaProfileDto? mediaProfile = GetMediaProfile(camera, quality);
            if (mediaProfile is null)
            {
                return false;
            }

            return mediaProfile.VideoProfile.Encoding == VideoEncodingDto.MotionJpeg;
        }

        private static CameraMediaProfileDto? GetMediaProfile(CameraRecordModel camera, QualityLevel? qualityLevel)
        {
            if (qualityLevel is null)
            {
                return null;
            }

            // Maps each quality level to the matching profile of the camera. Any other value gives
            // null.
            return qualityLevel switch
            {
                QualityLevel.High => camera.MediaProfileConfigurationsDto.HighCameraMediaProfileDto,
                QualityLevel.Medium => camera.MediaProfileConfigurationsDto.MediumCameraMediaProfileDto,
                QualityLevel.Low => camera.MediaProfileConfigurationsDto.LowCameraMediaProfileDto,
                _ => null
            };
        }

        /// <summary>
        /// The rebuilt list holds, in this order, every custom schedule, then the first Always
        /// schedule found, then NullSchedule as the last entry. DisplayName is written directly
        /// onto the models passed in.
        /// </summary>
        private void PopulateSchedules(IEnumerable<ScheduleConfigurationModel> allSchedules)
        {
            List<ScheduleConfigurationModel> schedules = new();

            // When schedules come from more than one server, each name gets its server name added.
            // For example, "Night" from servers A and B becomes "Night (A)" and "Night (B)".
            if (allSchedules.Select(s => s.ServerId).Distinct().Count() > 1)
            {
                foreach (ScheduleConfigurationModel schedule in allSchedules.Where(s => s.ScheduleType == ScheduleTypeDto.CustomSchedule))
                {
                    schedule.DisplayName = ResourcesExtension.FormatUI("{0} ({1})", schedule.Name, schedule.ServerName);
                    schedules.Add(schedule);
                }
            }
            else
            {
                foreach (ScheduleConfigurationModel schedule in allSchedules.Where(s => s.ScheduleType == ScheduleTypeDto.CustomSchedule))
                {
                    schedule.DisplayName = schedule.Name;
                    schedules.Add(schedule);
                }
            }

            ScheduleConfigurationModel? alwaysSchedule = allSchedules.FirstOrDefault(s => s.ScheduleType == ScheduleTypeDto.Always);
            if (alwaysSchedule != null)
            {
                alwaysSchedule.DisplayName = Resources.ScheduleConfigurationModel_Always;
                schedules.Add(alwaysSchedule);
            }

            schedules.Add(ScheduleConfigurationModel.NullSchedule);
            // The list is cleared and filled in one pass, so bound views see the new contents
            // after AddRange.
            Schedules.Clear();
            Schedules.AddRange(schedules);
        }

        /// <summary>
        /// For a single camera, the list shows the actual profile strings of that camera. For
        /// several cameras, it shows the generic High, Medium and Low labels for each level that at
        /// least one camera has, followed by an empty-string entry.
        /// </summary>
        private void PopulateProfiles(IEnumerable<MediaProfileContainer> mediaProfileContainers)
        {
            List<string> cameraProfiles = new();
            if (mediaProfileContainers.Count() == 1)
            {
                MediaProfileContainer mediaProfileContainer = mediaProfileContainers.FirstOrDefault();

                if (mediaProfileContainer.High != null)
                {
                    cameraProfiles.Add(mediaProfileContainer.High.ToString());
                }

                if (mediaProfileContainer.Medium != null)
                {
                    cameraProfiles.Add(mediaProfileContainer.Medium.ToString());
                }

                if (mediaProfileContainer.Low != null)
                {
                    cameraProfiles.Add(mediaProfileContainer.Low.ToString());
                }
            }
            else
            {
                if (mediaProfileContainers.Any(m => m.High != null))
                {
                    cameraProfiles.Add(Resources.MediaProfile_High);
                }

                if (mediaProfileContainers.Any(m => m.Medium != null))
                {
                    cameraProfiles.Add(Resources.MediaProfile_Medium);
                }

                if (mediaProfileContainers.Any(m => m.Low != null))
                {
                    cameraProfiles.Add(Resources.MediaProfile_Low);
                }

                cameraProfiles.Add(string.Empty);
            }

            Profiles.Clear();
            Profiles.AddRange(cameraProfiles);
        }

        /// <summary>
        /// Any null rule or null schedule makes the first value null. Mixed schedules then fall
        /// back to NullSchedule. For example, rules on schedule 4 of server S, schedule 4 of S, and
        /// none, resolve to NullSchedule. An empty input also resolves to NullSchedule, because the
        /// first value is null.
        /// </summary>
        private ScheduleConfigurationModel GetCommonSchedule(IEnumerable<RuleModel?> ruleModels)
        {
            List<ScheduleConfigurationModel> schedules = ruleModels.Select(r => r?.Schedule).ToList();
            ScheduleConfigurationModel? schedule = schedules.FirstOrDefault();

            if (schedules.All(s => s?.ScheduleType == ScheduleTypeDto.Always) ||
                schedules.All(s => s?.Id == schedule?.Id && s?.ServerId == schedule?.ServerId))
            {
                // When every schedule is Always, only the first schedule is passed on.
                // GetCommonSchedule then matches it by type, not by id, so Always schedules from
                // different servers become the single Always entry.
                return GetCommonSchedule(schedule);
            }

            return ScheduleConfigurationModel.NullSchedule;
        }

        private ScheduleConfigurationModel GetCommonSchedule(ScheduleConfigurationModel? schedule)
        {
            if (schedule == null)
            {
                return ScheduleConfigurationModel.NullSchedule;
            }

            if (schedule.ScheduleType == ScheduleTypeDto.Always)
            {
                return Schedules.FirstOrDefault(s => s.ScheduleType == ScheduleTypeDto.Always) ?? ScheduleConfigurationModel.NullSchedule;
            }

            // The rule's schedule object is replaced by the matching entry in Schedules, so the
            // selection is the same instance the list shows.
            return Schedules.FirstOrDefault(s => s.Id == schedule.Id && s.ServerId == schedule.ServerId) ?? ScheduleConfigurationModel.NullSchedule;
        }

        private void SetTitle()
        {
            switch (RecordingMethodType)
            {
                case RecordingMethodType.Motion:
                    Title = Resources.MotionDetection;
                    break;
                case RecordingMethodType.Continuous:
                    Title = Resources.Continuous;
                    break;
                case RecordingMethodType.Manual:
                    Title = Resources.Manual;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(Type));
            }
        }

        private async Task AddScheduleAsync()
        {
            // The new schedule goes to the first non-empty server found among the current
            // schedules. If no schedule has a server, the default ServerId is used.
            IEnumerable<ServerId> serverIds = Schedules.Select(s => s.ServerId).Where(s => s != ServerId.Empty).Distinct();
            ServerId serverId = serverIds.FirstOrDefault();

            ScheduleEditorDialogViewModel scheduleEditorDialogViewModel = scheduleEditorDialogViewModelProvider();
            scheduleEditorDialogViewModel.ScheduleConfiguration = new ScheduleConfigurationModel(null, null, serverId) { Name = Resources.New_schedule, ScheduleType = ScheduleTypeDto.CustomSchedule };
            bool? result = viewService.ShowDialog<ScheduleEditorDialog>(this, scheduleEditorDialogViewModel);

            if (result != true)
            {
                return;
            }

            // The service returns null when nothing was added. In that case the list is not
            // refreshed, but SchedulesUpdated is still raised below.
            ScheduleConfigurationModel? schedule = await scheduleService.AddAsync(this, serverId, scheduleEditorDialogViewModel.ScheduleConfiguration);
            if (schedule != null)
            {
                Log.Info("Added schedule " + schedule.Name);
                await UpdateSchedulesAsync(serverIds);
                // Looked up in the refreshed list. If the refresh failed and the new schedule is
                // not in the list, the selection becomes NullSchedule.
                SelectedSchedule = GetCommonSchedule(schedule);
            }

            // Raised with null arguments whenever the dialog was confirmed.
            SchedulesUpdated?.Invoke(this, null!);
        }

        private async Task EditScheduleAsync()
        {
            if (SelectedSchedule == null)
            {
                return;
            }

            ScheduleEditorDialogViewModel scheduleEditorDialogViewModel = scheduleEditorDialogViewModelProvider();
            // The dialog edits a clone, so cancelling leaves SelectedSchedule and the list
            // untouched.
            scheduleEditorDialogViewModel.ScheduleConfiguration = (ScheduleConfigurationModel)SelectedSchedule.Clone();
            bool? result = viewService.ShowDialog<ScheduleEditorDialog>(this, scheduleEditorDialogViewModel);

            if (result != true)
            {
                return;
            }

            ScheduleConfigurationModel editedSchedule = scheduleEditorDialogViewModel.ScheduleConfiguration;
            ScheduleConfigurationDto scheduleConfiguration = DtoModelConverter.ConvertToDto(scheduleEditorDialogViewModel.ScheduleConfiguration);
            await scheduleService.UpdateAsync(this, editedSchedule.ServerId, scheduleConfiguration);
            Log.Info("Edited schedule " + editedSchedule.Name);

            IEnumerable<ServerId> serverIds = Schedules.Select(s => s.ServerId).Where(s => s != ServerId.Empty).Distinct();
            await UpdateSchedulesAsync(serverIds);
            // FirstOrDefault has no fallback here, so SelectedSchedule becomes null if the edited
            // schedule is missing after the refresh.
            SelectedSchedule = Schedules.FirstOrDefault(s => s.Id == editedSchedule.Id && s.ServerId == editedSchedule.ServerId);
            SchedulesUpdated?.Invoke(this, null!);
        }

        /// <summary>
        /// On a non-fatal failure the error is logged and the current list is kept unchanged.
        /// </summary>
        private async Task UpdateSchedulesAsync(IEnumerable<ServerId> serverIds)
        {
            IEnumerable<ScheduleConfigurationModel> schedules;
            try
            {
                schedules = await scheduleService.GetAllSchedulesAsync(serverIds);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to get schedules{0}", e);
                return;
            }

            PopulateSchedules(schedules);
        }

        private async Task EditMotionSettingsAsync()
        {
            Log.Info("ControlEvent - setup clicked");
            if (selectedCamera == null)
            {
                return;
            }

            // A disabled camera needs the user's confirmation before its motion settings open.
            // Choosing No stops here.
            if (!selectedCamera.Camera.IsEnabled)
            {
                var result = viewService.ShowMessageBoxWithTelemetry(this,
                                                                     Resources.EditConfigurationForDisabledCamera,
                                                                     Resources.RecordingMethodViewModel_Title, 
                                                                     MessageBoxButton.YesNo,
                                                                     MessageBoxImage.Question,
                                                                     UserInteractionTelemetryResources.EditDisabledCamera);

                if (result == MessageBoxResult.No)
                {
                    Log.Info("Edit motion detection - the camera is disabled and the user decided not to edit");
                    return;
                }
                Log.Info("Edit motion detection - the camera is disabled but the user decided to edit anyway");
            }

            // If no quality can be read from the selected profile, the default QualityLevel value
            // is used. MotionDetectionConfigurationPage may still be null if its lookup has not
            // finished or failed.
            QualityLevel qualityLevel = RecordingMethodHelper.TryGetSelectedRecordingQuality(SelectedProfile).GetValueOrDefault();
            WindowWrapper wrapper = new(View.FindOwner());
            await motionDetectionVersionChecker.OpenMotionDetectionConfigurationDialogAsync(wrapper, selectedCamera.Camera, MotionDetectionConfigurationPage, qualityLevel);
        }

        /// <summary>
        /// The order is fixed: find which ids the devices lack, get the user's confirmation, run
        /// the upgrade under a progress dialog, then report the result. Declining the warning stops
        /// the flow before any upgrade call.
        /// </summary>
        private async Task UpgradeMotionDetectionCommandAsync()
        {
            IReadOnlyList<(CameraIdDto, string)> upgradeableCameraIdDtosWithName = upgradeableCameraModels.ToCameraIdDtosWithName().ToList();
            IReadOnlyList<(CameraIdDto, string)> missingCameraIds = await motionDetectionConfigurationFacade.GetCameraIdsMissingFromDevicesAsync(upgradeableCameraIdDtosWithName.Select(x => x.Item1).ToList());
            
            if(!TryProceedShowingWarningMessageBox(missingCameraIds))
            {
                return;
            }

            ErrorOption errorResult = await UpgradeAndShowProgressAsync(upgradeableCameraIdDtosWithName, missingCameraIds);
            ShowUpgradeResultMessageBox(errorResult);
        }

        private void ShowUpgradeResultMessageBox(ErrorOption errorResult)
        {
            errorResult.Match(
                errorMessage =>
                {
                    viewService.ShowMessageBox(errorMessage, Resources.RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Title,
                                               MessageBoxButton.OK, MessageBoxImage.Warning);
                },
                () =>
                {
                    viewService.ShowMessageBox(Resources.RecordingSettingsControlViewModel_UpgradingMotionDetection_AllSelectedCamerasSuccessfullyUpgraded,
                                               Resources.RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Title, MessageBoxButton.OK,
                                               MessageBoxImage.Information);
                });
        }

        private async Task<ErrorOption> UpgradeAndShowProgressAsync([NotNull] IReadOnlyList<(CameraIdDto, string)> upgradeableCameraIdDtos,
                                                                    [NotNull] IReadOnlyList<(CameraIdDto, string)> missingCameraIds)
        {
            // The ids the devices lack are added to the upgrade list, so the upgrade covers them
            // too.
            IReadOnlyList<(CameraIdDto, string)> cameraIdsToUpgrade = upgradeableCameraIdDtos.Concat(missingCameraIds).ToList();
            return await progressService.ShowProgressAsync<ErrorOption>(
                       this,
                       async (model, ct) =>
                       {
                           model.Title = Resources.RecordingSettingsControlViewModel_UpgradingMotionDetection_Title;
                           model.Message = Resources.RecordingSettingsControlViewModel_UpgradingMotionDetection_Description;
                           return await UpgradeMotionDetectionAsync(cameraIdsToUpgrade, ct);
                       })
                   .ConfigureAwait(false);
        }

        private bool TryProceedShowingWarningMessageBox([NotNull] IReadOnlyList<(CameraIdDto, string)> missingCameraIds)
        {
            // When the missing-camera list is not empty, the partial-selection paragraph is placed
            // before the general warning. The method returns true only if the user answers Yes.
            bool notAllCamerasAreSelected = missingCameraIds.Count != 0;
            StringBuilder upgradeWarningMessageBuilder = new StringBuilder();

            if (notAllCamerasAreSelected)
            {
                upgradeWarningMessageBuilder.AppendLine(Resources.RecordingSettingsControlViewModel_UpgradeMotionDetectionPartiallySelectedWarning_Description);
                upgradeWarningMessageBuilder.AppendLine();
            }

            upgradeWarningMessageBuilder.AppendLine(Resources.RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Description);

            return viewService.ShowMessageBox(
                                  upgradeWarningMessageBuilder.ToString(),
                                  Resources.RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Title,
                                  MessageBoxButton.YesNo,
                                  MessageBoxImage.Question)
                   == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Holds either an error message or nothing. A null error means success, and Match runs
        /// exactly one of its two callbacks.
        /// </summary>
        private readonly struct ErrorOption
        {
            [CanBeNull]
            private readonly string error;

            private ErrorOption([CanBeNull] string error)
            {
                this.error = error;
            }

            public bool HasError => error != null;

            public static ErrorOption Some([NotNull] string error) => new ErrorOption(error);

            public static ErrorOption None() => new ErrorOption(null);

            public void Match([NotNull] Action<string> some, [NotNull] Action none)
            {
                if (HasError)
                {
                    some(error);
                }
                else
                {
                    none();
                }
            }
        }

        /// <summary>
        /// An empty list returns success without calling the service. Otherwise each result pairs a
        /// camera id with a success flag, and only failed ids are kept for the message.
        /// </summary>
        private async Task<ErrorOption> UpgradeMotionDetectionAsync([NotNull] IReadOnlyList<(CameraIdDto, string)> selectedUpgradableCameraIds, CancellationToken ct)
        {
            if (!selectedUpgradableCameraIds.Any())
            {
                return ErrorOption.None();
            }

            IReadOnlyList<CameraIdDto> cameraIdsToUpgrade = selectedUpgradableCameraIds.Select(x => x.Item1).ToList();
            IReadOnlyList<CameraIdDto> failedCamerasIds = (await analyticscgFacade.UpgradeAsync(cameraIdsToUpgrade, ct)
                                                )
                                                .Where(x => !x.Item2)
                                                .Select(x => x.Item1)
                                                .ToList();

            if (failedCamerasIds.Count == 0)
            {
                return ErrorOption.None();
            }

            return ErrorOption.Some(CreateFailedCamerasMessage(selectedUpgradableCameraIds, failedCamerasIds));
        }

        /// <summary>
        /// Builds the header resource, then one "• name" line for each failed camera. Names are
        /// found by CameraId alone, in the order of the failed list.
        /// </summary>
        [NotNull]
        private static string CreateFailedCamerasMessage([NotNull] IReadOnlyList<(CameraIdDto, string)> selectedUpgradableCameraIds, [NotNull] IReadOnlyList<CameraIdDto> failedCamerasIds)
        {
            return failedCamerasIds
                .Select(x => selectedUpgradableCameraIds.First(y => y.Item1.CameraId == x.CameraId))
                .Aggregate(new StringBuilder(Resources.RecordingSettingsControlViewModel_UpgradingMotionDetection_FollowingCamerasCouldNotBeUpgraded),
                           (builder, model) =>
                           {
                               builder.AppendLine();
                               builder.Append("• ");
                               return builder.Append(model.Item2);
                           },
                           builder => builder.ToString());
        }

        private bool CanEditSchedule()
        {
            return SelectedSchedule?.ScheduleType == ScheduleTypeDto.CustomSchedule;
        }

        private bool CanAddSchedule()
        {
            // Enabled while fewer than three distinct ServerId values appear among the listed
            // schedules, counting whatever ServerId the NullSchedule entry carries.
            return Schedules.Select(s => s.ServerId).Distinct().Count() < 3;
        }

        private bool CanEditMotionSettings()
        {
            // Only motion recording with exactly one supported camera can open the motion settings
            // dialog.
            return RecordingMethodType == RecordingMethodType.Motion && selectedCamera != null;
        }

        /// <summary>
        /// Does nothing when the camera has no Id. A ChannelTerminatedException is logged and keeps
        /// the previous page value. Other exceptions propagate to the CrashOnFaulted handler of the
        /// caller.
        /// </summary>
        private async Task SetMotionDetectionConfigurationPageAsync(CameraRecordModel? camera)
        {
            if (camera?.Camera?.Id is not { } cameraId)
            {
                return;
            }

            try
            {
                IMotionDetectionConfigurationPageDto configurationPageDto =
                    await motionDetectionConfigurationPageFacade.GetOrDefaultAsync((ServerIdDto)camera.ServerId, cameraId);
                MotionDetectionConfigurationPage = configurationPageDto;
            }
            catch (System.ServiceModel.ChannelTerminatedException communicationException)
            {
                Log.Warn(communicationException);
            }
        }

        private async Task SetIsValidVmdVersionAsync(CameraRecordModel? camera)
        {
            // Reset first, so a true value from an earlier camera cannot survive an early return
            // or a failed lookup.
            IsValidVmdVersion = false;

            if (camera?.Camera?.Id is not { } cameraId)
            {
                return;
            }

            try
            {
                VmdVersionResultDto? supportedVmdResult = await vmdVersionFacade.GetCurrentAndHighestSupportedVmdVersionAsync((ServerIdDto)camera.ServerId, cameraId);

                // Valid only when the service returns a result whose active version is Vmd1, Vmd2
                // or Vmd3.
                IsValidVmdVersion = supportedVmdResult is not null &&
                                    (supportedVmdResult.ActiveVersion == VideoMotionDetectionVersionDto.Vmd1 ||
                                     supportedVmdResult.ActiveVersion == VideoMotionDetectionVersionDto.Vmd2 ||
                                     supportedVmdResult.ActiveVersion == VideoMotionDetectionVersionDto.Vmd3);
            }
            catch (CameraMotionException)
            {
                IsValidVmdVersion = false;
            }
            catch (System.ServiceModel.ChannelTerminatedException communicationException)
            {
                // The flag stays false from the reset above.
                Log.Warn($"Failed to retrieve vmd version: {communicationException}");
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn(exception);
                // Other non-fatal exceptions are logged and rethrown, which passes them to the
                // CrashOnFaulted handler attached in SetConfiguration.
                throw;
            }
        }
        #endregion
    }
}
