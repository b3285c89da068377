/*
 * Drives the streaming-profile configuration page: it shows the common video and audio settings of
 * the selected cameras, lets the user edit them, and uploads the result. On load it wires
 * camera-list, selection and server events, creates one MediaProfileControlViewModel per profile
 * type (high, medium, low) and starts loading auxiliary and audio manager devices. Each selection
 * change cancels the previous token source and runs SetCommonPropertiesAsync on a background task;
 * its UI-thread part fills the visibility flags and calls SetProfiles, which snapshots the
 * displayed values into originalConfiguration. HasMediaProfileModifications compares the live
 * values against that snapshot to enable Apply, and a save uploads per-camera updates and replaces
 * the snapshot only when every upload succeeds. The token source is shared state: a null value
 * marks the page as unloaded, and refreshes started before a cancel drop their results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CA.Core.Telemetering;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Extensions;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
    /// <summary>
    /// Page view model that keeps three profile controls, several audio source lists and a baseline
    /// snapshot in step with the current camera selection; most derived flags are pushed from
    /// setters and event handlers rather than computed on read.
    /// </summary>
    internal class StreamingProfilesViewModel : DeviceConfigurationItemBase
    {
        /// <summary>
        /// Compared as a plain string against each profile control's SelectedVideoFormat in the
        /// removable-overlay and zipstream checks.
        /// </summary>
        private const string Av1String = "AV1";
        private readonly ICameraAudioService cameraAudioService;
        private readonly IAudioManagerService audioManagerService;
        private readonly IServerInformationService serverInformationService;
        private readonly IMediaProfileService mediaProfileService;
        private readonly IDispatcherService dispatcherService;
        private readonly IDeviceCache deviceCache;
        private readonly IViewService viewService;
        /// <summary>
        /// Called once per profile type on every OnLoaded, so each load gets fresh profile controls
        /// and needs fresh event subscriptions.
        /// </summary>
        private readonly Func<MediaProfileType, MediaProfileControlViewModel> mediaProfileControlProvider;
        private readonly IConfigurationFilterService configurationFilterService;
        /// <summary>
        /// Combined auxiliary and audio manager devices; starts empty so SetProfiles can filter it
        /// before GetAuxAudioDevicesAsync has completed.
        /// </summary>
        private IEnumerable<AudioDeviceDto> audioDevices = new List<AudioDeviceDto>();
        /// <summary>
        /// Stays null until the first device load; SetProfiles guards it with an empty fallback,
        /// while UpdateAudioProfilesAsync awaits the load before using it.
        /// </summary>
        private IEnumerable<AudioDeviceDto> acsAuxDevices;
        /// <summary>
        /// Baseline of the values last loaded or saved; while it is null
        /// HasMediaProfileModifications returns false, so Apply stays disabled and
        /// DefaultVideoFormatChanged does nothing.
        /// </summary>
        private MediaProfileConfigurationState? originalConfiguration;
        /// <summary>
        /// Created on load and on each selection change, cancelled and disposed on unload and
        /// before each new selection refresh; a null value is read as "page unloaded" by
        /// RefreshCommonProperties and its dispatched work.
        /// </summary>
        private CancellationTokenSource? cts;
        /// <summary>
        /// Also null until the first device load, which is why IsActiveAudioManagerIntegration
        /// reads it null-safely.
        /// </summary>
        private IEnumerable<AudioDeviceDto> audioManagerDevices;
        /// <summary>
        /// These four processed lists feed the microphone and speaker selection dialogs and the
        /// clear commands; they are rebuilt by SetProfiles and by UpdateAudioProfilesAsync.
        /// </summary>
        private IEnumerable<AudioSourceViewModel>? acsMicrophones;
        private IEnumerable<AudioSourceViewModel>? acsSpeakers;
        private IEnumerable<AudioSourceViewModel>? audioManagerMicrophones;
        private IEnumerable<AudioSourceViewModel>? audioManagerSpeakers;
        /// <summary>
        /// While true, the SelectedMicrophone and SelectedSpeaker setters only store the value and
        /// skip warnings, validation notifications and usage recalculation.
        /// </summary>
        private bool suppressAudioSelectionChanges;
        private IReadOnlyList<AudioManagerTargetTreeItemViewModel> audioManagerTargetTreeItems = Array.Empty<AudioManagerTargetTreeItemViewModel>();
        /// <summary>
        /// When non-null the speaker is chosen as audio manager targets and SelectedSpeaker is kept
        /// null by SetSpeakerSelection; the two selections never coexist.
        /// </summary>
        private IReadOnlyList<int>? selectedAudioManagerTargetIds;

        public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageCameras;

        /// <summary>
        /// Unsaved changes are read through Apply's CanExecute, so this also reports false while
        /// saving or while two profiles share an encoder token.
        /// </summary>
        public override bool HasUnsavedChanges => ApplyCommand?.CanExecute(null) ?? false;

        public override string HelpTopic => "streaming-profiles";

        public override string AutomationId => "streaming_profiles_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.StreamingProfiles;

        public override string Title => Resources.Configuration_Title_VideoAndAudio;

        public override string ToolTip => Resources.Configuration_VideoAndAudio_Tooltip;

        public ICommand SelectMicrophoneCommand { get; }

        public ICommand SelectSpeakerCommand { get; }

        public ICommand ClearMicrophoneCommand { get; }

        public ICommand ClearSpeakerCommand { get; }

        public override ConfigureItemId NavigationId => ConfigureItemId.StreamingProfiles;

        public ObservableCollection<object> SelectedCameras { get => Get<ObservableCollection<object>>(); set => Set(value); }

        public CameraStreamingConcurrentObservableCollection Cameras { get => Get<CameraStreamingConcurrentObservableCollection>(); set => Set(value); }

        public ConcurrentObservableCollection<AudioSourceViewModel> Microphones { get => Get<ConcurrentObservableCollection<AudioSourceViewModel>>(); set => Set(value); }

        public ConcurrentObservableCollection<AudioSourceViewModel> Speakers { get => Get<ConcurrentObservableCollection<AudioSourceViewModel>>(); set => Set(value); }

        public IConcurrentObservableCollection<MicrophoneUsageItem> MicrophoneUsageItems { get => Get<IConcurrentObservableCollection<MicrophoneUsageItem>>(); set => Set(value); }

        /// <summary>
        /// The setter raises the validity and clear-button notifications because those getters read
        /// this flag and have no backing value of their own.
        /// </summary>
        public bool IsMicrophoneEnabled { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(IsMicrophoneValid)); OnPropertyChanged(nameof(AreAudioSelectionsValid)); OnPropertyChanged(nameof(CanClearMicrophone)); } }

        public bool IsMicrophoneSelected { get => Get<bool>(); set => Set(value); }

        public bool IsSpeakerEnabled { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(IsSpeakerValid)); OnPropertyChanged(nameof(AreAudioSelectionsValid)); OnPropertyChanged(nameof(CanClearSpeaker)); } }

        /// <summary>
        /// Clearing is offered only when a microphone is selected whose Id is not -2 and no device
        /// load is in progress.
        /// </summary>
        public bool CanClearMicrophone => IsMicrophoneEnabled && !IsAudioLoading && SelectedMicrophone?.Id != -2 && SelectedMicrophone is not null;

        public bool CanClearSpeaker => IsSpeakerEnabled && !IsAudioLoading && HasSpeakerSelection;

        public int? BufferDuration { get => Get<int?>(); set => Set(value); }

        /// <summary>
        /// The public setter runs the full side-effect chain; the suppressed path lets
        /// UpdateAudioProfilesAsync replace lists and selections in one batch and recompute usage
        /// options once afterwards.
        /// </summary>
        public AudioSourceViewModel? SelectedMicrophone
        {
            get => Get<AudioSourceViewModel?>();
            set
            {
                if (suppressAudioSelectionChanges)
                {
                    Set(value);
                    return;
                }

                Set(value);
                EvaluateWhetherToShowWarning();
                OnPropertyChanged(nameof(IsMicrophoneValid));
                OnPropertyChanged(nameof(AreAudioSelectionsValid));
                OnPropertyChanged(nameof(CanClearMicrophone));

                // The usage type is read before UpdateMicrophoneUsageOptions rebuilds
                // MicrophoneUsageItems, so the earlier choice can be looked up again in the new
                // list.
                var isMicrophoneSelected = StreamingProfilesAudioHelper.IsAudioSelected(value);
                IsMicrophoneSelected = isMicrophoneSelected;
                var selectedMicrophoneUsageType = SelectedMicrophoneUsage;
                UpdateMicrophoneUsageOptions();

                // Without an audio selection the usage falls back to None and the rest of the
                // usage logic is skipped.
                if (!IsMicrophoneSelected)
                {
                    SelectedMicrophoneUsage = MicrophoneUsageType.None;
                    return;
                }

                // The previous usage survives only if the rebuilt list still holds an enabled item
                // with that type; otherwise the first enabled item is taken, and None if no item
                // is enabled.
                if (MicrophoneUsageItems.Where(item => item.IsEnabled).Any(item => item.MicrophoneUsage == selectedMicrophoneUsageType))
                {
                    SelectedMicrophoneUsage = selectedMicrophoneUsageType;
                }
                else
                {
                    SelectedMicrophoneUsage = MicrophoneUsageItems.FirstOrDefault(item => item.IsEnabled)?.MicrophoneUsage ?? MicrophoneUsageType.None;
                }
            }
        }

        public AudioSourceViewModel? SelectedSpeaker
        {
            get => Get<AudioSourceViewModel?>();
            set
            {
                if (suppressAudioSelectionChanges)
                {
                    Set(value);
                    return;
                }

                // The speaker setter does not touch microphone usage; it only refreshes warnings,
                // validity, the clear button and the display text.
                Set(value);
                EvaluateWhetherToShowWarning();
                OnPropertyChanged(nameof(IsSpeakerValid));
                OnPropertyChanged(nameof(AreAudioSelectionsValid));
                OnPropertyChanged(nameof(CanClearSpeaker));
                OnPropertyChanged(nameof(SpeakerDisplayText));
            }
        }

        public string? SelectedSpeakerDisplay => SelectedSpeaker?.ToString();

        /// <summary>
        /// The usage is not stored separately: it is derived from the selected item, and None is
        /// reported when no item is selected.
        /// </summary>
        public MicrophoneUsageType SelectedMicrophoneUsage
        {
            get => SelectedMicrophoneUsageItem?.MicrophoneUsage ?? MicrophoneUsageType.None;
            // Setting a type with no matching item in MicrophoneUsageItems leaves the selected
            // item null, so the getter then reports None.
            set
            {
                if (value == SelectedMicrophoneUsage)
                {
                    return;
                }

                SelectedMicrophoneUsageItem = MicrophoneUsageItems.FirstOrDefault(item => item.MicrophoneUsage == value);
            }
        }

        /// <summary>
        /// The selected item is the stored value; changing it also raises SelectedMicrophoneUsage
        /// so bindings on the derived type refresh.
        /// </summary>
        public MicrophoneUsageItem? SelectedMicrophoneUsageItem {
            get => Get<MicrophoneUsageItem?>();
            set {
                if (value == SelectedMicrophoneUsageItem)
                {
                    return;
                }

                Set(value);
                OnPropertyChanged(nameof(SelectedMicrophoneUsage));
            }
        }

        public bool IsVideoAnalyticsEnabled { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Null stands for a mixed state across the selected cameras; every change re-evaluates the
        /// performance warning.
        /// </summary>
        public bool? IncludeVideoAnalytics { get => Get<bool?>(); set { Set(value); UpdateShowPerformanceWarning(); } }

        /// <summary>
        /// The setter also refreshes the analytics label, which switches wording for ONVIF-only
        /// selections, and the performance warning, which is never shown for them.
        /// </summary>
        public bool IsOnvifOnlySelection
        {
            get => Get<bool>();
            set { Set(value); OnPropertyChanged(nameof(IncludeVideoAnalyticsLabel)); UpdateShowPerformanceWarning(); }
        }

        public string IncludeVideoAnalyticsLabel =>
            IsOnvifOnlySelection
                ? Resources.ExportTabView_IncludeMetadataJson
                : Resources.StreamingProfilesView_IncludeAnalyticsData;

        public bool ShowVideoEncoder { get => Get<bool>(); set => Set(value); }

        public bool ShowZipStreamTitle { get => Get<bool>(); set => Set(value); }

        public bool ShowZipStreamStrength { get => Get<bool>(); set => Set(value); }

        public bool ShowOptimizeForStorage { get => Get<bool>(); set => Set(value); }

        public bool ShowFfmpegOption { get => Get<bool>(); set => Set(value); }

        public bool ShowFfmpegWarning { get => Get<bool>(); set => Set(value); }

        public bool IsPtzAutotrackingAvailable { get => Get<bool>(); set => Set(value); }

        public bool ShowCustomStreamParameters { get => Get<bool>(); set => Set(value); }

        public bool ShowRemovableOverlays { get => Get<bool>(); set => Set(value); }

        public bool ShowAutotrackingZones { get => Get<bool>(); set => Set(value); }

        public bool ShowAutotrackingObjectIndicators { get => Get<bool>(); set => Set(value); }

        public bool? IncludeFfmpegOption { get => Get<bool?>(); set => Set(value); }

        public MediaProfileControlViewModel? HighProfile { get => Get<MediaProfileControlViewModel>(); set => Set(value); }

        public MediaProfileControlViewModel? MediumProfile { get => Get<MediaProfileControlViewModel>(); set => Set(value); }

        public MediaProfileControlViewModel? LowProfile { get => Get<MediaProfileControlViewModel>(); set => Set(value); }

        /// <summary>
        /// Invalidating requery makes WPF call Apply's CanApply again, which reads IsSaving.
        /// </summary>
        public bool IsSaving
        {
            get => Get<bool>();
            set
            {
                Set(value);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// The clear buttons depend on this flag, so both are re-notified when loading starts or
        /// ends.
        /// </summary>
        public bool IsAudioLoading { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(CanClearMicrophone)); OnPropertyChanged(nameof(CanClearSpeaker)); } }

        public bool IsMultiConfiguration
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsConfigurationEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowHighProfile { get => Get<bool>(); set => Set(value); }

        public bool ShowMediumProfile { get => Get<bool>(); set => Set(value); }

        public bool ShowLowProfile { get => Get<bool>(); set => Set(value); }

        public bool ShowMjpegFailoverAndAudioWarning { get => Get<bool>(); set => Set(value); }

        public bool ShowRemovableOverlaysWarning { get => Get<bool>(); set => Set(value); }

        public bool ShowPerformanceWarning { get => Get<bool>(); set => Set(value); }

        public string AverageBitrateInformation { get => Get<string?>(); set => Set(value); }

        public string AverageBitrateWarning { get => Get<string?>(); set => Set(value); }

        /// <summary>
        /// The filter text is written through to the shared filter service; OnLoaded reads it back
        /// and OnUnloaded writes it out again, keeping it across page visits.
        /// </summary>
        public string FilterText { get => Get<string>(); set { Set(value); configurationFilterService.FilterText = value; } }

        public bool HasDifferentSelectedEncoders { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Null means cameras disagree; IsProfileIncompatibleWithRemovableOverlay then falls back
        /// to each camera's own overlay mode.
        /// </summary>
        public bool? IsRemovableOverlaysEnabled { get => Get<bool?>(); set { Set(value); EvaluateWhetherToShowRemovableOverlaysWarning(); } }

        public bool IsMicrophoneValid => !IsMicrophoneEnabled || SelectedMicrophone is not null;

        /// <summary>
        /// A speaker is valid when speakers are disabled, a single speaker is chosen, or at least
        /// one audio manager target is chosen.
        /// </summary>
        public bool IsSpeakerValid => !IsSpeakerEnabled || SelectedSpeaker is not null || SelectedAudioManagerTargetIds?.Count > 0;

        public bool AreAudioSelectionsValid => IsMicrophoneValid && IsSpeakerValid;

        /// <summary>
        /// True only after a device load has returned at least one audio manager device.
        /// </summary>
        public bool IsActiveAudioManagerIntegration => audioManagerDevices?.Any() == true;

        /// <summary>
        /// The private setter raises every property that reads the target list, including
        /// CanClearSpeaker and the speaker label and display text.
        /// </summary>
        public IReadOnlyList<int>? SelectedAudioManagerTargetIds
        {
            get => selectedAudioManagerTargetIds;
            private set { selectedAudioManagerTargetIds = value; OnPropertyChanged(nameof(SelectedAudioManagerTargetIds)); OnPropertyChanged(nameof(SpeakerDisplayText)); OnPropertyChanged(nameof(SpeakerLabel)); OnPropertyChanged(nameof(CanClearSpeaker)); }
        }

        /// <summary>
        /// With two or more targets a generic multiple-selection text is shown; with one, the name
        /// of the audio manager speaker whose DeviceId equals that id (null if none matches); with
        /// a null or empty list, the selected speaker's name.
        /// </summary>
        public string? SpeakerDisplayText => SelectedAudioManagerTargetIds?.Count switch
        {
            > 1 => Resources.StreamingProfilesView_MultipleSelected,
            1 => audioManagerSpeakers?.FirstOrDefault(s => s.DeviceId == SelectedAudioManagerTargetIds[0])?.Name,
            _ => SelectedSpeaker?.Name
        };

        public string SpeakerLabel => IsActiveAudioManagerIntegration
            ? Resources.StreamingProfilesView_SpeakerOrZone
            : Resources.StreamingProfilesView_Speaker;

        /// <summary>
        /// Counts all selected items regardless of readiness, unlike GetSelectedCameras.
        /// </summary>
        private bool IsMultiSelected => SelectedCameras.Count() > 1;

        /// <summary>
        /// Setter-only; stores the value through the base Set and notifies SelectedSpeakerDisplay.
        /// </summary>
        private InternalSpeakerDevice? SelectedInternalSpeakerDevice
        {
            set
            {
                Set(value);
                OnPropertyChanged(nameof(SelectedSpeakerDisplay));
            }
        }

        /// <summary>
        /// A speaker selection counts when targets are chosen or a speaker whose Id is not -2 is
        /// chosen.
        /// </summary>
        private bool HasSpeakerSelection => SelectedAudioManagerTargetIds?.Count > 0 || (SelectedSpeaker is not null && SelectedSpeaker.Id != -2);

        public StreamingProfilesViewModel(ICameraAudioService cameraAudioService,
                                          IAudioManagerService audioManagerService,
                                          IServerInformationService serverInformationService,
                                          IMediaProfileService mediaProfileService,
                                          Func<CameraStreamingConcurrentObservableCollection> cameraProvider, IDispatcherService dispatcherService,
                                          Func<MediaProfileType, MediaProfileControlViewModel> mediaProfileControlProvider,
                                          IConfigurationFilterService configurationFilterService,
                                          IDeviceCache deviceCache,
                                          IViewService viewService) : base(viewService)
        {
            this.cameraAudioService = cameraAudioService;
            this.audioManagerService = audioManagerService;
            this.serverInformationService = serverInformationService;
            this.mediaProfileService = mediaProfileService;
            this.dispatcherService = dispatcherService;
            this.mediaProfileControlProvider = mediaProfileControlProvider;
            this.configurationFilterService = configurationFilterService;
            this.deviceCache = deviceCache;
            this.viewService = viewService;

            // The camera collection is injected through a factory; its CheckPermissions and
            // CheckCamera predicates decide which cameras it offers, and CheckCamera leaves out
            // three listed product types.
            Cameras = cameraProvider();
            Cameras.CheckPermissions = HasAccess;
            Cameras.CheckCamera = cameraModel => cameraModel?.Device?.ProductType is not ProductType.TelvonexCameleon and not ProductType.Cardea and not ProductType.TelvonexThermal;
            SelectedCameras = new ObservableCollection<object>();
            Microphones = new ConcurrentObservableCollection<AudioSourceViewModel>();
            Speakers = new ConcurrentObservableCollection<AudioSourceViewModel>();
            MicrophoneUsageItems = new ConcurrentObservableCollection<MicrophoneUsageItem>();
            // Apply runs the asynchronous save, and its CanExecute is CanApply, which also makes
            // HasUnsavedChanges work.
            ApplyCommand = new RelayCommandAsync(ExecuteSaveCameraMediaProfilesAsync, CanApply);
            SelectMicrophoneCommand = new RelayCommand(SelectMicrophone);
            SelectSpeakerCommand = new RelayCommand(SelectSpeaker);
            ClearMicrophoneCommand = new RelayCommand(ClearMicrophone);
            ClearSpeakerCommand = new RelayCommand(ClearSpeaker);
        }

        /// <summary>
        /// Resets the page before every show: no baseline, configuration disabled, and all three
        /// profiles visible until the first refresh decides otherwise.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            originalConfiguration = null;
            IsSaving = false;
            IsConfigurationEnabled = false;
            IsMultiConfiguration = false;
            ShowHighProfile = true;
            ShowMediumProfile = true;
            ShowLowProfile = true;
            ShowMjpegFailoverAndAudioWarning = false;
            AverageBitrateInformation = null;
            AverageBitrateWarning = null;
            BufferDuration = null;
            // Starting at true keeps the encoder check from blocking Apply until
            // VideoEncoderChanged computes a real value.
            HasDifferentSelectedEncoders = true;
            Cameras.CameraUpdated += OnCameraListUpdated;
            Cameras.Loaded += OnCameraListLoaded;
            SelectedCameras.CollectionChanged += OnCollectionChanged;
            serverInformationService.ServerAdded += OnServerAdded;
            serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
            // The token source must exist before the audio load is started below, since that load
            // gets its token.
            cts = new CancellationTokenSource();
            // New profile controls are created on each load, and their three change events are
            // subscribed here and unsubscribed in OnUnloaded.
            HighProfile = mediaProfileControlProvider(MediaProfileType.High);
            MediumProfile = mediaProfileControlProvider(MediaProfileType.Medium);
            LowProfile = mediaProfileControlProvider(MediaProfileType.Low);
            HighProfile.VideoEncodingChanged += VideoEncoderChanged;
            MediumProfile.VideoEncodingChanged += VideoEncoderChanged;
            LowProfile.VideoEncodingChanged += VideoEncoderChanged;
            HighProfile.VideoFormatChanged += VideoFormatChanged;
            MediumProfile.VideoFormatChanged += VideoFormatChanged;
            LowProfile.VideoFormatChanged += VideoFormatChanged;
            HighProfile.DefaultVideoFormatChanged += DefaultVideoFormatChanged;
            MediumProfile.DefaultVideoFormatChanged += DefaultVideoFormatChanged;
            LowProfile.DefaultVideoFormatChanged += DefaultVideoFormatChanged;
            MicrophoneUsageItems.Clear();
            // Initial usage options assume no external microphone and external-only recording,
            // before any camera data is known.
            MicrophoneUsageItems.AddRange(StreamingProfilesAudioHelper.GetMicrophoneUsages(false, true, IsMultiSelected));
            Cameras.Subscribe();
            // The device load runs unawaited; CrashOnFaulted is attached so a failure of the
            // returned task is not silently dropped.
            UpdateAudioProfilesAsync(cts.Token).CrashOnFaulted();

            FilterText = configurationFilterService.FilterText;
        }

        /// <summary>
        /// Undoes OnLoaded; the profile controls may be null if the page unloads before they were
        /// created, hence the null checks.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            Cameras.CollectionChanged -= OnCollectionChanged;
            Cameras.CameraUpdated -= OnCameraListUpdated;
            Cameras.Loaded -= OnCameraListLoaded;
            SelectedCameras.CollectionChanged -= OnCollectionChanged;
            serverInformationService.ServerAdded -= OnServerAdded;
            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
            if(HighProfile is not null) {
                HighProfile.VideoEncodingChanged -= VideoEncoderChanged;
                HighProfile.VideoFormatChanged -= VideoFormatChanged;
                HighProfile.DefaultVideoFormatChanged -= DefaultVideoFormatChanged;
            }
            if (MediumProfile is not null) {
                MediumProfile.VideoEncodingChanged -= VideoEncoderChanged;
                MediumProfile.VideoFormatChanged -= VideoFormatChanged;
                MediumProfile.DefaultVideoFormatChanged -= DefaultVideoFormatChanged;
            }
            if (LowProfile is not null) {
                LowProfile.VideoEncodingChanged -= VideoEncoderChanged;
                LowProfile.VideoFormatChanged -= VideoFormatChanged;
                LowProfile.DefaultVideoFormatChanged -= DefaultVideoFormatChanged;
            }
            // Cancel, dispose and null in that order: pending refreshes see cancellation, and
            // later calls see a null source and stop.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
            Cameras.Unsubscribe();
            // The camera list is unsubscribed and emptied so the next OnLoaded starts from a fresh
            // subscription.
            Cameras.Clear();

            configurationFilterService.FilterText = FilterText;
        }

        /// <summary>
        /// Empty virtual hook called when the camera list finishes loading; derived classes can
        /// override it.
        /// </summary>
        protected virtual void OnCameraListLoaded(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Snapshots the selection on the calling thread, then computes common properties on a
        /// background task; results are applied to the UI later by SetCommonPropertiesAsync.
        /// </summary>
        private void RefreshCommonProperties()
        {
            if(cts == null)
            {
                return; // Already unloaded
            }

            List<CameraStreamingViewModel> selectedCameraModels;
            try
            {
                // Casting every selected item to CameraStreamingViewModel throws if an item has
                // another type; that is logged and the refresh is skipped.
                selectedCameraModels = SelectedCameras?.ToList<object>().Cast<CameraStreamingViewModel>().ToList() ?? new List<CameraStreamingViewModel>();
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Failed to capture selected cameras: {0}", exception);
                return;
            }

            // With nothing selected the page is disabled on the UI thread, but only if it has not
            // been unloaded by then.
            if (selectedCameraModels.Count == 0)
            {
                dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    if (cts == null)
                    {
                        return;
                    }

                    IsConfigurationEnabled = false;
                    IsMultiConfiguration = false;
                }).CrashOnFaulted();
                return;
            }

            // CancellationTokenSource.Token throws ObjectDisposedException after Dispose()
            CancellationToken token;
            try
            {
                token = cts.Token;
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            // The same token is passed to Task.Run and SetCommonPropertiesAsync, so a newer
            // selection change cancels both starting and applying an older refresh; cancellation
            // is logged only at trace level.
            Task.Run(async () =>
            {
                try
                {
                    await SetCommonPropertiesAsync(selectedCameraModels, token);
                }
                catch (OperationCanceledException)
                {
                    Log.Trace("RefreshCommonPropertiesAsync cancelled");
                }
                catch (Exception exception) when (exception.IsNotFatal())
                {
                    Log.Warn("Failed to refresh common properties: {0}", exception);
                }
            }, token).CrashOnFaulted();
        }


        /// <summary>
        /// Reads camera data off the UI thread, then applies everything in one UI-thread dispatch
        /// that checks the token again before touching properties.
        /// </summary>
        private async Task SetCommonPropertiesAsync(List<CameraStreamingViewModel> selected, CancellationToken ct)
        {
            if (ct.IsCancellationRequested)
                return;

            bool isConfigurationEnabled;
            bool isMultiConfiguration;
            // If any selected camera is busy (for example during a save) the whole page is
            // disabled rather than showing partial data.
            if (selected.Any(c => !c.IsReadyForConfiguration))
            {
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    if (ct.IsCancellationRequested)
                        return;

                    IsConfigurationEnabled = false;
                    IsMultiConfiguration = false;
                });
                return;
            }

            // With pending edits, only configurable cameras feed the displays so the edits stay
            // consistent; otherwise the full selection is shown. Example: three selected, one
            // offline, no edits, so all three supply the displayed values.
            var configurableCameras = selected.Where(IsConfigurable).ToList();
            var hasModifications = HasMediaProfileModifications();
            var camerasForConfiguration = hasModifications && configurableCameras.Count > 0
                ? configurableCameras
                : selected;

            if (ct.IsCancellationRequested)
                return;

            // Editing needs at least one configurable camera; multi-configuration mode starts at
            // two.
            isConfigurationEnabled = configurableCameras.Count > 0;
            isMultiConfiguration = configurableCameras.Count > 1;
            // Cameras without a configuration DTO are dropped here, so the list can be empty while
            // cameras are selected.
            var mediaProfileConfigurations = camerasForConfiguration.Select(c => c.MediaProfileConfigurationsDto).Where(c => c is not null).ToList();

            // Bitrate text is computed before the dispatch, from the full selection rather than
            // only configurable cameras.
            SetAverageBitrateInformation(selected);

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                if (ct.IsCancellationRequested)
                    return;

                // Requery is forced only when the enabled state actually flips, to refresh Apply
                // and the other commands.
                var toggle = false;
                if (IsConfigurationEnabled != isConfigurationEnabled)
                {
                    IsConfigurationEnabled = isConfigurationEnabled;
                    toggle = true;
                }
                if (IsMultiConfiguration != isMultiConfiguration)
                {
                    IsMultiConfiguration = isMultiConfiguration;
                }
                if (mediaProfileConfigurations.Any())
                {
                    // The ONVIF-only check covers the whole selection, not only the cameras
                    // supplying configurations.
                    IsOnvifOnlySelection = selected.All(IsOnvifDevice);
                    var hasVideoAnalytics = mediaProfileConfigurations.Any(p => p.HasVideoAnalytics);
                    var isOnvifOnlySelectionWithAnalytics = IsOnvifOnlySelection && hasVideoAnalytics;
                    
                    // For an ONVIF-only selection with analytics and unsaved edits, the user's
                    // current IncludeVideoAnalytics is kept instead of being overwritten by camera
                    // data.
                    var shouldPreserveState = isOnvifOnlySelectionWithAnalytics && originalConfiguration != null && HasMediaProfileModifications();
                    IsVideoAnalyticsEnabled = hasVideoAnalytics;
                    // ONVIF-only selections read the IncludeAnalyticsData flag; other selections
                    // read whether analytics is enabled. Both yield true, false or null for mixed
                    // values.
                    IncludeVideoAnalytics = shouldPreserveState
                        ? IncludeVideoAnalytics
                        : isOnvifOnlySelectionWithAnalytics
                            ? GetCommonCurrentOnvifIncludeAnalytics(mediaProfileConfigurations)
                            : GetCommonCurrentIncludeAnalytics(mediaProfileConfigurations);

                    ShowVideoEncoder = mediaProfileConfigurations.Any(p => p.NeedVideoEncoder);
                    ShowFfmpegOption = mediaProfileConfigurations.Any(p => p.FfmpegStreamingConfigurationDto is not null);
                    // The ffmpeg warning needs both an ffmpeg-capable configuration and at least
                    // one selected camera connected over UPnP.
                    ShowFfmpegWarning = ShowFfmpegOption && selected.Any(c => c.Camera.Device.DeviceConnection.Protocol == DeviceProtocol.Upnp);
                    IncludeFfmpegOption = GetCurrentFfmpegSetting(mediaProfileConfigurations);
                    ShowHighProfile = mediaProfileConfigurations.Any(p => p.HighCameraMediaProfileDto is not null);
                    ShowMediumProfile = mediaProfileConfigurations.Any(p => p.MediumCameraMediaProfileDto is not null);
                    ShowLowProfile = mediaProfileConfigurations.Any(p => p.LowCameraMediaProfileDto is not null);
                    // The buffer duration comes from the first configuration that has PTZ
                    // autotracking; without one it becomes null.
                    BufferDuration = mediaProfileConfigurations.FirstOrDefault(b => b?.HasPtzAutotracking ?? false)?.LiveViewSettingsDto?.BufferDuration;
                    ShowAutotrackingObjectIndicators = GetCurrentAutotrackingObjectIndicatorsSetting(mediaProfileConfigurations);
                    ShowAutotrackingZones = GetCurrentAutotrackingZonesSetting(mediaProfileConfigurations);
                    IsPtzAutotrackingAvailable = selected.Any(c => c.Camera.Capabilities.HasPtzAutotracking);
                    ShowCustomStreamParameters = selected.Any(IsVapixDevice);
                    // Overlay visibility is computed before the overlay value, since the value's
                    // warning check reads ShowRemovableOverlays.
                    UpdateRovlVisibility(mediaProfileConfigurations);
                    IsRemovableOverlaysEnabled = GetCommonCurrentRemovableOverlay(mediaProfileConfigurations, selected);
                }
                else
                {
                    // Without any configuration, every option falls back to a neutral default and
                    // the profile controls get their zipstream flags and stream parameters reset.
                    IsOnvifOnlySelection = false;
                    IsVideoAnalyticsEnabled = false;
                    IncludeVideoAnalytics = false;
                    ShowVideoEncoder = false;
                    ShowHighProfile = true;
                    ShowMediumProfile = true;
                    ShowLowProfile = true;
                    ShowFfmpegOption = false;
                    IncludeFfmpegOption = false;
                    ShowZipStreamTitle = true;
                    ShowZipStreamStrength = true;
                    ShowOptimizeForStorage = true;
                    HighProfile.ShowZipStreamStrength = true;
                    HighProfile.ShowOptimizedForStorage = ShowOptimizeForStorage;
                    HighProfile.AnyZipStreamCompatibleEncoding = true;
                    HighProfile.StreamParameters = null;
                    MediumProfile.ShowZipStreamStrength = true;
                    MediumProfile.ShowOptimizedForStorage = ShowOptimizeForStorage;
                    MediumProfile.AnyZipStreamCompatibleEncoding = true;
                    MediumProfile.StreamParameters = null;
                    LowProfile.ShowZipStreamStrength = true;
                    LowProfile.ShowOptimizedForStorage = ShowOptimizeForStorage;
                    LowProfile.AnyZipStreamCompatibleEncoding = true;
                    LowProfile.StreamParameters = null;
                    BufferDuration = null;
                    ShowAutotrackingZones = true;
                    ShowAutotrackingObjectIndicators = true;
                    IsPtzAutotrackingAvailable = false;
                    ShowCustomStreamParameters = false;
                    ShowRemovableOverlays = false;
                    IsRemovableOverlaysEnabled = false;
                }
                // Runs in both branches, still on the UI thread, so the audio lists and the
                // baseline snapshot always match what was just displayed.
                SetProfiles(mediaProfileConfigurations, camerasForConfiguration.Any() ? camerasForConfiguration : selected, ct);

                if (toggle)
                {
                    CommandManager.InvalidateRequerySuggested();
                }
            });

            return;
        }

        private static bool IsVapixDevice(CameraStreamingViewModel c) => c.ApiMode is ApiModeDto.Vapix;

        private static bool IsOnvifDevice(CameraStreamingViewModel c) => c.ApiMode is ApiModeDto.Onvif;

        /// <summary>
        /// Rebuilds MicrophoneUsageItems from configurable cameras' configurations, falling back to
        /// all ready selected cameras if none are configurable.
        /// </summary>
        private void UpdateMicrophoneUsageOptions()
        {
            var cameraStreamingViewModels = GetConfigurableCameras();
            var selectedCameras = GetSelectedCameras();
            var mediaProfileConfigurationsDtos = cameraStreamingViewModels.Count > 0 ? cameraStreamingViewModels.Select(cameraStreamingViewModel => cameraStreamingViewModel.MediaProfileConfigurationsDto).ToList() : selectedCameras.Select(cameraStreamingViewModel => cameraStreamingViewModel.MediaProfileConfigurationsDto).ToList();
            var isExternalMicrophone = StreamingProfilesAudioHelper.IsExternalAudioSourceSelected(SelectedMicrophone);
            // External-only recording is assumed when any camera reports that recording external
            // audio is supported.
            var useOnlyExternalMicrophone = mediaProfileConfigurationsDtos.Any(configuration => configuration?.RecordingExternalAudioIsSupported ?? false);
            MicrophoneUsageItems.Clear();
            // The multi-selection flag passed on needs more than one selected camera and every
            // configuration non-null with live-view or recording audio on. Example: two cameras,
            // one with both audio flags off, gives false.
            MicrophoneUsageItems.AddRange(StreamingProfilesAudioHelper.GetMicrophoneUsages(isExternalMicrophone, useOnlyExternalMicrophone, IsMultiSelected && mediaProfileConfigurationsDtos.All(c => c is not null && (c.RecordAudio || c.LiveViewAudio))));
        }

        /// <summary>
        /// Fills the audio lists and selections, pushes configurations into the three profile
        /// controls, and then records the baseline; runs on the UI thread from
        /// SetCommonPropertiesAsync.
        /// </summary>
        private void SetProfiles(IReadOnlyList<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos, IReadOnlyList<CameraStreamingViewModel> selectedCameras, CancellationToken ct)
        {
            if (ct.IsCancellationRequested)
                return;

            // Only devices on the selected cameras' servers are offered; the multi-server flag
            // passed on is true when those cameras span more than one server.
            var serverIds = selectedCameras.Select(c => c.ServerId).Distinct().ToList();
            var relevantAudioDevices = audioDevices.Where(a => serverIds.Contains(a.ServerId)).ToList();

            var microphones = StreamingProfilesAudioHelper.GetMicrophones(mediaProfileConfigurationsDtos, relevantAudioDevices, deviceCache.Devices, serverIds.Count() > 1, IsMultiSelected).ToList();
            var speakers = StreamingProfilesAudioHelper.GetSpeakers(mediaProfileConfigurationsDtos, relevantAudioDevices, deviceCache.Devices, serverIds.Count() > 1, IsMultiSelected, selectedCameras).ToList();

            // The common selections are computed before the visible lists are replaced, from the
            // new lists and the configurations; the microphone choice also receives the current
            // selection.
            var selectedMicrophone = StreamingProfilesAudioHelper.GetCommonCurrentMicrophone(microphones, mediaProfileConfigurationsDtos, selectedCameras, SelectedMicrophone);
            var selectedSpeaker = StreamingProfilesAudioHelper.GetCommonCurrentSpeaker(speakers, selectedCameras);
            var selectedMicrophoneUsage = StreamingProfilesAudioHelper.GetCommonCurrentMicrophoneUsage(mediaProfileConfigurationsDtos);

            // Processed audio sources for ACS and AAM
            var isMultiDevice = serverIds.Count > 1;
            var relevantAcsAux = (acsAuxDevices ?? Enumerable.Empty<AudioDeviceDto>()).Where(a => serverIds.Contains(a.ServerId)).ToList();
            var relevantAamDevices = (audioManagerDevices ?? Enumerable.Empty<AudioDeviceDto>()).Where(a => serverIds.Contains(a.ServerId)).ToList();
            // Built-in audio is offered in the ACS lists only when every selected camera is ONVIF;
            // the audio manager lists never offer it.
            var includeBuiltIn = ShouldIncludeBuiltInAudio(selectedCameras);
            acsMicrophones = StreamingProfilesAudioHelper.GetProcessedMicrophones(mediaProfileConfigurationsDtos, relevantAcsAux, deviceCache.Devices, isMultiDevice, false, includeBuiltIn).ToList();
            acsSpeakers = StreamingProfilesAudioHelper.GetProcessedSpeakers(mediaProfileConfigurationsDtos, relevantAcsAux, deviceCache.Devices, isMultiDevice, false, selectedCameras, includeBuiltIn).ToList();
            audioManagerMicrophones = StreamingProfilesAudioHelper.GetProcessedMicrophones(mediaProfileConfigurationsDtos, relevantAamDevices, deviceCache.Devices, isMultiDevice, false, false).ToList();
            audioManagerSpeakers = StreamingProfilesAudioHelper.GetProcessedSpeakers(mediaProfileConfigurationsDtos, relevantAamDevices, deviceCache.Devices, isMultiDevice, false, selectedCameras, false).ToList();

            Microphones.Clear();
            Microphones.AddRange(microphones);
            // This assignment is not suppressed, so the microphone setter runs its warning and
            // usage logic here.
            SelectedMicrophone = selectedMicrophone;

            Speakers.Clear();
            Speakers.AddRange(speakers);

            var aamTargetIds = GetCommonAamSpeakerIds(mediaProfileConfigurationsDtos);
            SetSpeakerSelection(aamTargetIds, selectedSpeaker);
            SelectedInternalSpeakerDevice = SelectedSpeaker?.InternalSpeakerDevice;
            // Applied after the microphone setter, so the common usage read from the
            // configurations overrides whatever usage the setter picked.
            SelectedMicrophoneUsage = selectedMicrophoneUsage;

            // Audio is enabled when a real source exists and the selection is not made up only of
            // door stations or only of demo cameras; a mixed selection keeps it enabled.
            IsMicrophoneEnabled = HasRealAudioSources(microphones) && !selectedCameras.All(c => c.Camera.IsDoorStation) && !selectedCameras.All(c => c.Camera.IsDemoCamera);
            IsSpeakerEnabled = HasRealAudioSources(speakers) && !selectedCameras.All(c => c.Camera.IsDoorStation) && !selectedCameras.All(c => c.Camera.IsDemoCamera);

            UpdateZipStreamVisibility(mediaProfileConfigurationsDtos);
            ShowZipStreamTitle = ShowOptimizeForStorage || ShowZipStreamStrength;

            //Update and reset profiles
            var highProfileResult = HighProfile!.SetConfiguration(mediaProfileConfigurationsDtos, ct);
            var mediumProfileResult =  MediumProfile!.SetConfiguration(mediaProfileConfigurationsDtos, ct);
            var lowProfileResult = LowProfile!.SetConfiguration(mediaProfileConfigurationsDtos, ct);

            // If cancelled after the controls were updated, the old baseline is kept and no new
            // snapshot is taken.
            if (ct.IsCancellationRequested)
                return;

            // Update the original configuration
            originalConfiguration = new MediaProfileConfigurationState(
                IncludeVideoAnalytics,
                IncludeFfmpegOption,
                highProfileResult,
                mediumProfileResult,
                lowProfileResult,
                SelectedMicrophone,
                SelectedSpeaker,
                SelectedMicrophoneUsage,
                BufferDuration,
                ShowAutotrackingZones,
                ShowAutotrackingObjectIndicators,
                IsRemovableOverlaysEnabled,
                selectedAudioManagerTargetIds);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Returns the first configuration's target ids only when every configuration holds the
        /// same set, ignoring order and duplicates. Example: [1,2] and [2,1] give [1,2]; [1,2] and
        /// [1] give null; an empty or null first list gives null.
        /// </summary>
        private static IReadOnlyList<int>? GetCommonAamSpeakerIds(IReadOnlyList<MediaProfileConfigurationsDto> mediaProfileConfigurations)
        {
            var first = mediaProfileConfigurations.FirstOrDefault()?.AamSpeakerIds;
            if (first is null || first.Count == 0)
            {
                return null;
            }

            var referenceSet = new HashSet<int>(first);
            return mediaProfileConfigurations.All(c => c.AamSpeakerIds is not null && referenceSet.SetEquals(c.AamSpeakerIds))
                ? first
                : null;
        }

        /// <summary>
        /// Targets and a single speaker are mutually exclusive: any non-null target list forces
        /// SelectedSpeaker to null.
        /// </summary>
        private void SetSpeakerSelection(IReadOnlyList<int>? aamTargetIds, AudioSourceViewModel? acsSpeaker)
        {
            SelectedAudioManagerTargetIds = aamTargetIds;
            SelectedSpeaker = aamTargetIds is null ? acsSpeaker : null;
        }

        /// <summary>
        /// Shows information or a warning about average bitrate; both texts are cleared first, so
        /// every early return leaves them hidden.
        /// </summary>
        private void SetAverageBitrateInformation(IReadOnlyList<CameraStreamingViewModel> selectedCameras)
        {
            var atLeastOneCameraSupportsAverageBitrate = selectedCameras.Any(c =>
                c.MediaProfileConfigurationsDto?.VideoCapabilities?.SupportsAverageBitrate == true &&
                c.AverageBitrateValuesDto?.IsValid == true);

            HideAverageBitrateText();

            if (!atLeastOneCameraSupportsAverageBitrate)
            {
                return;
            }

            // For more than one selected camera only a general text is shown, without per-profile
            // detail.
            if (IsMultiSelected)
            {
                AverageBitrateInformation = Resources.StreamingProfilesViewModel_MoreThanOneAverageBitrateInformation;
                return;
            }

            var selectedCamera = selectedCameras[0];

            if (selectedCamera?.MediaProfileConfigurationsDto?.VideoCapabilities?.SupportsAverageBitrate != true ||
                selectedCamera?.AverageBitrateValuesDto?.IsValid != true)
            {
                return;
            }

            // Camera profiles and controls are listed in the same low, medium, high order so one
            // index maps between them. Example: the average bitrate profile id matches the medium
            // DTO, giving index 1 and MediumProfile.
            var cameraProfiles = new[]
            {
                selectedCamera.MediaProfileConfigurationsDto?.LowCameraMediaProfileDto,
                selectedCamera.MediaProfileConfigurationsDto?.MediumCameraMediaProfileDto,
                selectedCamera.MediaProfileConfigurationsDto?.HighCameraMediaProfileDto,
            };

            var mediaProfiles = new[] { LowProfile, MediumProfile, HighProfile };

            var abrMediaProfileIndex = cameraProfiles.IndexOf(p =>
                p?.MediaProfileId == selectedCamera.AverageBitrateValuesDto!.MediaProfileId);

            // An index of -1 means no profile carries that id, and both texts stay hidden.
            if (abrMediaProfileIndex != -1)
            {
                var abrMediaProfile = mediaProfiles[abrMediaProfileIndex];
                var abrMediaProfileName = StreamingProfilesHelper.ToLocalizedMediaProfileName(abrMediaProfile!.Type);

                // M-JPEG is the one format that turns the information into a warning.
                if (!IsVideoFormatAbrCompatible(abrMediaProfile))
                {
                    SetAverageBitrateWarningText(abrMediaProfileName);
                    return;
                }

                SetAverageBitrateInformationText(selectedCamera!, abrMediaProfileName);
            }
        }

        /// <summary>
        /// Only the exact string "M-JPEG" counts as incompatible; an empty format counts as
        /// compatible.
        /// </summary>
        private static bool IsVideoFormatAbrCompatible(MediaProfileControlViewModel abrMediaProfile) => abrMediaProfile.SelectedVideoFormat != "M-JPEG";

        private void HideAverageBitrateText()
        {
            AverageBitrateInformation = null;
            AverageBitrateWarning = null;
        }

        private void SetAverageBitrateWarningText(string abrProfileName)
        {
            // Both texts are formatted with the invariant culture; the warning inserts the
            // localized profile name.
            AverageBitrateWarning = string.Format(CultureInfo.InvariantCulture, Resources.StreamingProfilesViewModel_AverageBitrateWarningText, abrProfileName);
        }

        private void SetAverageBitrateInformationText(CameraStreamingViewModel selectedCamera, string? abrProfileName)
        {
            // A null profile name hides the information instead of formatting it.
            AverageBitrateInformation = abrProfileName is null
                ? null
                : string.Format(CultureInfo.InvariantCulture, Resources.StreamingProfilesViewModel_AverageBitrateInformation,
                                abrProfileName,
                                selectedCamera.AverageBitrateValuesDto!.CalculatedAverageBitrate);
        }

        /// <summary>
        /// Loads audio devices, then rebuilds the audio lists for the cameras shown, keeping the
        /// user's current audio choices where they exist.
        /// </summary>
        private async Task UpdateAudioProfilesAsync(CancellationToken ct)
        {
            // The device fields must be filled before the filtering below, which reads them
            // without null checks.
            await GetAuxAudioDevicesAsync();

            if (ct.IsCancellationRequested)
                return;

            // Nothing is rebuilt when no ready camera is selected; the device fields stay loaded
            // for the next SetProfiles.
            var cameras = GetCamerasForConfiguration().ToList();
            if (!cameras.Any())
                return;

            var mediaProfileConfigurationsDtos = cameras.Select(c => c.MediaProfileConfigurationsDto).ToList();
            var serverIds = cameras.Select(c => c.ServerId).Distinct().ToList();
            var relevantAudioDevices = audioDevices.Where(a => serverIds.Contains(a.ServerId)).ToList();
            var relevantAcsAux = acsAuxDevices.Where(a => serverIds.Contains(a.ServerId)).ToList();
            var relevantAamDevices = audioManagerDevices.Where(a => serverIds.Contains(a.ServerId)).ToList();

            var microphones = StreamingProfilesAudioHelper.GetMicrophones(mediaProfileConfigurationsDtos, relevantAudioDevices, deviceCache.Devices, serverIds.Count > 1, IsMultiSelected).ToList();
            var speakers = StreamingProfilesAudioHelper.GetSpeakers(mediaProfileConfigurationsDtos, relevantAudioDevices, deviceCache.Devices, serverIds.Count > 1, IsMultiSelected, cameras).ToList();

            // The ACS dialog lists are built here with GetMicrophones and GetSpeakers, whereas
            // SetProfiles builds them with the processed variants and a built-in flag.
            var acsMics = StreamingProfilesAudioHelper.GetMicrophones(mediaProfileConfigurationsDtos, relevantAcsAux, deviceCache.Devices, serverIds.Count > 1, false).ToList();
            var acsSpkrs = StreamingProfilesAudioHelper.GetSpeakers(mediaProfileConfigurationsDtos, relevantAcsAux, deviceCache.Devices, serverIds.Count > 1, false, cameras).ToList();
            var audioManagerMics = StreamingProfilesAudioHelper.GetProcessedMicrophones(mediaProfileConfigurationsDtos, relevantAamDevices, deviceCache.Devices, serverIds.Count > 1, false, false).ToList();
            var audioManagerSpkrs = StreamingProfilesAudioHelper.GetProcessedSpeakers(mediaProfileConfigurationsDtos, relevantAamDevices, deviceCache.Devices, serverIds.Count > 1, false, cameras, false).ToList();

            // An existing selection wins; the common current value is used only when nothing is
            // selected. A common audio manager target list forces the single speaker to null.
            var selectedMicrophone = SelectedMicrophone
                                     ?? StreamingProfilesAudioHelper.GetCommonCurrentMicrophone(microphones, mediaProfileConfigurationsDtos, cameras, SelectedMicrophone);
            var commonAamSpeakerIds = GetCommonAamSpeakerIds(mediaProfileConfigurationsDtos);
            var selectedSpeaker = commonAamSpeakerIds is not null
                ? null
                : SelectedSpeaker ?? StreamingProfilesAudioHelper.GetCommonCurrentSpeaker(speakers, cameras);

            // A concrete current usage is kept; None or KeepCurrentSettings is replaced by the
            // usage common to the configurations.
            var selectedMicrophoneUsage = SelectedMicrophoneUsage is not MicrophoneUsageType.None and not MicrophoneUsageType.KeepCurrentSettings
                ? SelectedMicrophoneUsage
                : MicrophoneUsageType.None;
            if (selectedMicrophoneUsage == MicrophoneUsageType.None)
            {
                selectedMicrophoneUsage = StreamingProfilesAudioHelper.GetCommonCurrentMicrophoneUsage(mediaProfileConfigurationsDtos);
            }

            // Runs synchronously on the UI thread. The flag stops the setters from reacting to
            // half-replaced lists, and finally clears it even if a step throws.
            dispatcherService.DispatchOnUIThread(() =>
            {
                suppressAudioSelectionChanges = true;
                try
                {
                    Microphones.Clear();
                    Microphones.AddRange(microphones);
                    SelectedMicrophone = selectedMicrophone;

                    Speakers.Clear();
                    Speakers.AddRange(speakers);
                    SetSpeakerSelection(commonAamSpeakerIds, selectedSpeaker);
                }
                finally
                {
                    suppressAudioSelectionChanges = false;
                }

                // Usage options are recomputed once after the batch, then the chosen usage is
                // applied if it is not None.
                UpdateMicrophoneUsageOptions();

                if (selectedMicrophoneUsage != MicrophoneUsageType.None)
                {
                    SelectedMicrophoneUsage = selectedMicrophoneUsage;
                }

                // The baseline is not touched here, so selections made here are still compared
                // against the snapshot from SetProfiles.
                acsMicrophones = acsMics;
                acsSpeakers = acsSpkrs;
                audioManagerMicrophones = audioManagerMics;
                audioManagerSpeakers = audioManagerSpkrs;

                IsMicrophoneEnabled = HasRealAudioSources(microphones) && !cameras.All(c => c.Camera.IsDoorStation) && !cameras.All(c => c.Camera.IsDemoCamera);
                IsSpeakerEnabled = HasRealAudioSources(speakers) && !cameras.All(c => c.Camera.IsDoorStation) && !cameras.All(c => c.Camera.IsDemoCamera);
            });
        }

        /// <summary>
        /// Tri-state: false when no selected camera supports removable overlays, true or false when
        /// all configurations agree, null when they differ. An empty configuration list gives true.
        /// </summary>
        private static bool? GetCommonCurrentRemovableOverlay(IList<MediaProfileConfigurationsDto> configurations, List<CameraStreamingViewModel> selectedCameras)
        {
            if (!selectedCameras.Any(c => c.Camera.Capabilities.SupportsRemovableOverlays))
            {
                return false;
            }

            if (configurations.All(IsRemovableEnabled))
            {
                return true;
            }

            if (configurations.All(c => !IsRemovableEnabled(c)))
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// A configuration counts as overlay-enabled when any of its three profiles has an active
        /// removable overlay mode; missing profiles count as off.
        /// </summary>
        private static bool IsRemovableEnabled(MediaProfileConfigurationsDto profile)
        {
            var isRemovableOverlayActive = false;
            isRemovableOverlayActive |= Converter.ToBoolFromRemovableOverlayMode(profile?.LowCameraMediaProfileDto?.VideoProfile?.RemovableOverlayMode);
            isRemovableOverlayActive |= Converter.ToBoolFromRemovableOverlayMode(profile?.MediumCameraMediaProfileDto?.VideoProfile?.RemovableOverlayMode);
            isRemovableOverlayActive |= Converter.ToBoolFromRemovableOverlayMode(profile?.HighCameraMediaProfileDto?.VideoProfile?.RemovableOverlayMode);
            return isRemovableOverlayActive;
        }

        /// <summary>
        /// True when every configuration has analytics enabled, false when none has, null when
        /// mixed; an empty list gives true.
        /// </summary>
        private static bool? GetCommonCurrentIncludeAnalytics(IList<MediaProfileConfigurationsDto> configurations)
        {
            if (configurations.All(IsAnalyticsEnabled))
            {
                return true;
            }

            if (configurations.All(c => !IsAnalyticsEnabled(c)))
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// Analytics counts as enabled only if the configuration has analytics and its settings say
        /// enabled; a null configuration or missing settings count as disabled.
        /// </summary>
        private static bool IsAnalyticsEnabled(MediaProfileConfigurationsDto? profile)
        {
            if (profile is null)
            {
                return false;
            }

            return profile.HasVideoAnalytics && (profile.VideoAnalytics?.IsEnabled ?? false);
        }

        /// <summary>
        /// Same tri-state as the general analytics check, but based on IncludeAnalyticsData, the
        /// flag used for ONVIF-only selections.
        /// </summary>
        private static bool? GetCommonCurrentOnvifIncludeAnalytics(IList<MediaProfileConfigurationsDto> configurations)
        {
            if (configurations.All(c => c is { HasVideoAnalytics: true, VideoAnalytics.IncludeAnalyticsData: true }))
            {
                return true;
            }

            if (configurations.All(c => c is not { HasVideoAnalytics: true, VideoAnalytics.IncludeAnalyticsData: true }))
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// A mixed (null) analytics value is treated as on. Example: null on a non-ONVIF selection
        /// shows the warning; any ONVIF-only selection hides it.
        /// </summary>
        private void UpdateShowPerformanceWarning()
        {
            ShowPerformanceWarning = IncludeVideoAnalytics.GetValueOrDefault(true) && !IsOnvifOnlySelection;
        }

        /// <summary>
        /// Tri-state over the ffmpeg enabled flag, with null configurations or missing ffmpeg
        /// settings counting as disabled.
        /// </summary>
        private static bool? GetCurrentFfmpegSetting(IReadOnlyList<MediaProfileConfigurationsDto> configurations)
        {
            if (configurations.All(c => c?.FfmpegStreamingConfigurationDto?.IsEnabled ?? false))
            {
                return true;
            }

            if (configurations.All(c => !(c?.FfmpegStreamingConfigurationDto?.IsEnabled ?? false)))
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// These two flags become true when any configuration has the option on, not only when all
        /// do.
        /// </summary>
        private static bool GetCurrentAutotrackingZonesSetting(IReadOnlyList<MediaProfileConfigurationsDto> configurations) =>
           configurations.Any(c => c.LiveViewSettingsDto?.ShowAutotrackingZones == true);

        private static bool GetCurrentAutotrackingObjectIndicatorsSetting(IReadOnlyList<MediaProfileConfigurationsDto> configurations) =>
            configurations.Any(c => c.LiveViewSettingsDto?.ShowAutotrackingObjects == true);

        /// <summary>
        /// When a control changes its default format or resolution on its own, the baseline copies
        /// the new values so the change is not reported as a user edit.
        /// </summary>
        private void DefaultVideoFormatChanged(object? sender, MediaProfileEventArgs e)
        {
            if (originalConfiguration is null) return;

            switch (e.MediaProfileType)
            {
                case MediaProfileType.High:
                    originalConfiguration.High.SelectedVideoFormat = HighProfile!.SelectedVideoFormat;
                    originalConfiguration.High.SelectedVideoResolution = HighProfile.SelectedVideoResolution;
                    break;
                case MediaProfileType.Medium:
                    originalConfiguration.Medium.SelectedVideoFormat = MediumProfile!.SelectedVideoFormat;
                    originalConfiguration.Medium.SelectedVideoResolution = MediumProfile.SelectedVideoResolution;
                    break;
                case MediaProfileType.Low:
                    originalConfiguration.Low.SelectedVideoFormat = LowProfile!.SelectedVideoFormat;
                    originalConfiguration.Low.SelectedVideoResolution = LowProfile.SelectedVideoResolution;
                    break;
            }
        }

        /// <summary>
        /// Format changes can alter audio and overlay warnings, bitrate text, zipstream and overlay
        /// visibility, and the resolution list of the changed profile, so all are re-evaluated.
        /// </summary>
        private void VideoFormatChanged(object? sender, MediaProfileEventArgs e)
        {
            EvaluateWhetherToShowWarning();
            EvaluateWhetherToShowRemovableOverlaysWarning();
            // Casting the whole selection includes cameras that are not ready, unlike the other
            // checks here.
            SetAverageBitrateInformation(SelectedCameras.Cast<CameraStreamingViewModel>().ToList());
            var dtos = GetMediaProfileConfigurationDtos();
            if (!dtos.Any())
            {
                return;
            }

            // Visibility uses configurations from configurable cameras, or from ready selected
            // ones if none are configurable; with none, the method has already returned.
            UpdateZipStreamVisibility(dtos);
            UpdateRovlVisibility(dtos);
            ShowZipStreamTitle = ShowOptimizeForStorage || ShowZipStreamStrength;

            switch (e.MediaProfileType)
            {
                case MediaProfileType.High:
                    {
                        HighProfile!.PopulateVideoResolutions(dtos, HighProfile.SelectedVideoEncoder, HighProfile.SelectedVideoFormat);
                        break;
                    }
                case MediaProfileType.Medium:
                    {
                        MediumProfile!.PopulateVideoResolutions(dtos, MediumProfile.SelectedVideoEncoder, MediumProfile.SelectedVideoFormat);
                        break;
                    }
                case MediaProfileType.Low:
                    {
                        LowProfile!.PopulateVideoResolutions(dtos, LowProfile.SelectedVideoEncoder, LowProfile.SelectedVideoFormat);
                        break;
                    }
            }
        }

        /// <summary>
        /// Hidden unless a ready selected camera supports removable overlays and at least one
        /// profile has an overlay-compatible codec.
        /// </summary>
        private void UpdateRovlVisibility(IReadOnlyList<MediaProfileConfigurationsDto> dtos)
        {
            ShowRemovableOverlays = false;

            if (!GetSelectedCameras().Any(c => c.Camera.Capabilities.SupportsRemovableOverlays))
            {
                return;
            }

            ShowRemovableOverlays =
                HasSupportedRovlCodec(dtos.Select(p => p.HighCameraMediaProfileDto), HighProfile!) ||
                HasSupportedRovlCodec(dtos.Select(p => p.MediumCameraMediaProfileDto), MediumProfile!) ||
                HasSupportedRovlCodec(dtos.Select(p => p.LowCameraMediaProfileDto), LowProfile!);
        }

        /// <summary>
        /// False when a non-AV1 format is selected; when no format is selected (current format
        /// kept), false if every camera profile is missing or already H.265 or AV1; true otherwise.
        /// Example: empty format with one H.264 profile gives true.
        /// </summary>
        private bool HasSupportedRovlCodec(IEnumerable<CameraMediaProfileDto> cameraMediaProfileDtos, MediaProfileControlViewModel mediaProfile)
        {
            if (!IsSelectedVideoFormatEmptyOrExpectedFormat(mediaProfile, Av1String))
            {
                return false;
            }
            if (string.IsNullOrEmpty(mediaProfile.SelectedVideoFormat))
            {
                if (cameraMediaProfileDtos.All(p => p is null or { VideoProfile.Encoding: VideoEncodingDto.H265 or VideoEncodingDto.Av1 }))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Zipstream strength needs zipstream support, storage optimization needs that profile
        /// name, and both need a profile with a zipstream-compatible codec. The three controls
        /// receive the same two flags.
        /// </summary>
        private void UpdateZipStreamVisibility(IReadOnlyList<MediaProfileConfigurationsDto> dtos)
        {
            var compatibleWithZipStrength = dtos.Any(c => c.VideoCapabilities?.SupportsZipStream ?? false);
            var supportsStorageOptimization = dtos.Any(mediaProfile =>
                mediaProfile.VideoCapabilities is not null &&
                mediaProfile.VideoCapabilities.SupportedZipStreamProfileNames.Any(profile =>
                    profile == ZipStreamProfileName.StorageOptimization));

            var anyProfileZipStreamCompatible =
                HasSupportedZipstreamCodec(dtos.Select(c => c.LowCameraMediaProfileDto), LowProfile!) ||
                HasSupportedZipstreamCodec(dtos.Select(c => c.MediumCameraMediaProfileDto), MediumProfile!) ||
                HasSupportedZipstreamCodec(dtos.Select(c => c.HighCameraMediaProfileDto), HighProfile!);

            var showZipStreamStrength = compatibleWithZipStrength && anyProfileZipStreamCompatible;
            var showOptimizeForStorage = supportsStorageOptimization && anyProfileZipStreamCompatible;

            ShowZipStreamStrength = showZipStreamStrength;
            ShowOptimizeForStorage = showOptimizeForStorage;
            
            HighProfile!.ShowZipStreamDependingOnVideoFormat(dtos, showZipStreamStrength, showOptimizeForStorage);
            MediumProfile!.ShowZipStreamDependingOnVideoFormat(dtos, showZipStreamStrength, showOptimizeForStorage);
            LowProfile!.ShowZipStreamDependingOnVideoFormat(dtos, showZipStreamStrength, showOptimizeForStorage);
        }

        /// <summary>
        /// A selected format decides alone (H.264, H.265 or AV1); with no format selected, any
        /// camera profile already encoded in one of those codecs qualifies.
        /// </summary>
        private bool HasSupportedZipstreamCodec(IEnumerable<CameraMediaProfileDto> profile, MediaProfileControlViewModel mediaProfile)
        {
            if (!string.IsNullOrEmpty(mediaProfile.SelectedVideoFormat))
            {
                return mediaProfile.SelectedVideoFormat == "H.264" || mediaProfile.SelectedVideoFormat == "H.265" || mediaProfile.SelectedVideoFormat == Av1String;
            }

            return profile.Any(p => p is { VideoProfile.Encoding: VideoEncodingDto.H264 or VideoEncodingDto.H265 or VideoEncodingDto.Av1 });
        }

        /// <summary>
        /// An encoder change refills that profile's format list, then checks that no two profiles
        /// share an encoder.
        /// </summary>
        private void VideoEncoderChanged(object? sender, MediaProfileEventArgs e)
        {
            var dtos = GetMediaProfileConfigurationDtos();
            if (!dtos.Any()) {
                return;
            }

            switch (e.MediaProfileType)
            {
                case MediaProfileType.High:
                    {
                        HighProfile!.PopulateVideoFormats(dtos, HighProfile.SelectedVideoEncoder);
                        break;
                    }
                case MediaProfileType.Medium:
                    {
                        MediumProfile!.PopulateVideoFormats(dtos, MediumProfile.SelectedVideoEncoder);
                        break;
                    }
                case MediaProfileType.Low:
                    {
                        LowProfile!.PopulateVideoFormats(dtos, LowProfile.SelectedVideoEncoder);
                        break;
                    }
            }

            // Check that SelectedVideoEncoder is not null while HasDifferentSelectedEncoders is evaluated
            HasDifferentSelectedEncoders = new VideoEncoderCapabilitiesDto[] { HighProfile!.SelectedVideoEncoder!, MediumProfile!.SelectedVideoEncoder!, LowProfile!.SelectedVideoEncoder! }
                .Where(c => c is not null && c != VideoEncoderCapabilitiesDto.Empty)
                .Select(c => c.VideoEncoderToken)
                .All(new HashSet<string>().Add);
        }

        /// <summary>
        /// Returns an empty list when no ready camera is selected, which makes the format and
        /// encoder handlers stop early.
        /// </summary>
        private IReadOnlyList<MediaProfileConfigurationsDto> GetMediaProfileConfigurationDtos()
        {
            var cameras = GetCamerasForConfiguration();
            if (cameras.Count <= 0)
            {
                return new List<MediaProfileConfigurationsDto>();
            }

            return cameras.Select(c => c.MediaProfileConfigurationsDto).ToList();
        }

        /// <summary>
        /// The overlay warning is limited to configurable cameras that support removable overlays
        /// and to pages where the overlay option is visible.
        /// </summary>
        private void EvaluateWhetherToShowRemovableOverlaysWarning()
        {
            var configurableCameras = GetConfigurableCameras();
            if (configurableCameras.Count == 0 || !ShowRemovableOverlays)
            {
                ShowRemovableOverlaysWarning = false;
                return;
            }

            var selectedProfiles = configurableCameras.Where(c => c.Camera.Capabilities.SupportsRemovableOverlays)
                                                      .Select(c => c.MediaProfileConfigurationsDto)
                                                      .ToList();

            ShowRemovableOverlaysWarning = selectedProfiles.Any(p => (p.LowCameraMediaProfileDto?.VideoProfile is not null && IsProfileIncompatibleWithRemovableOverlay(p.LowCameraMediaProfileDto.VideoProfile, LowProfile!)) ||
                                                                     (p.MediumCameraMediaProfileDto?.VideoProfile is not null && IsProfileIncompatibleWithRemovableOverlay(p.MediumCameraMediaProfileDto.VideoProfile, MediumProfile!)) ||
                                                                     (p.HighCameraMediaProfileDto?.VideoProfile is not null && IsProfileIncompatibleWithRemovableOverlay(p.HighCameraMediaProfileDto.VideoProfile, HighProfile!)));
        }

        /// <summary>
        /// The page-wide overlay value wins; if it is mixed (null), the camera's own mode decides.
        /// With no format chosen and an H.265 profile the result is compatible; otherwise any
        /// enabled overlay is incompatible unless AV1 is selected.
        /// </summary>
        private bool IsProfileIncompatibleWithRemovableOverlay(VideoProfileDto dto, MediaProfileControlViewModel mediaProfile)
        {
            var rovlIsEnabled = IsRemovableOverlaysEnabled ?? dto.RemovableOverlayMode != RemovableOverlayMode.Off;
            if (string.IsNullOrEmpty(mediaProfile.SelectedVideoFormat) && dto.Encoding == VideoEncodingDto.H265 && rovlIsEnabled)
            {
                return false;
            }

            return rovlIsEnabled && mediaProfile.SelectedVideoFormat != Av1String;
        }


        /// <summary>
        /// The audio warning is shown if the encoder and format chosen in any of the three profiles
        /// have a format capability that prevents audio for a configurable camera.
        /// </summary>
        private void EvaluateWhetherToShowWarning()
        {
            var configurableCameras = GetConfigurableCameras();
            if (configurableCameras.Count == 0)
            {
                ShowMjpegFailoverAndAudioWarning = false;
                return;
            }

            var selectedProfiles = configurableCameras.Select(c => c.MediaProfileConfigurationsDto).ToList();
            ShowMjpegFailoverAndAudioWarning =
                SelectedVideoEncodingPreventsAudio(selectedProfiles, HighProfile!) ||
                SelectedVideoEncodingPreventsAudio(selectedProfiles, MediumProfile!) ||
                SelectedVideoEncodingPreventsAudio(selectedProfiles, LowProfile!);
        }

        private static bool SelectedVideoEncodingPreventsAudio(
            IEnumerable<MediaProfileConfigurationsDto?> configurations,
            MediaProfileControlViewModel profile)
        {
            // A profile without a selected encoder never triggers the warning.
            if (profile?.SelectedVideoEncoder is null)
            {
                return false;
            }

            var formatCapabilities = StreamingProfilesHelper.GetVideoFormatCapabilities(
                configurations,
                profile.SelectedVideoEncoder.VideoEncoderToken,
                profile.SelectedVideoFormat);

            return formatCapabilities.Any(c => c.PreventsAudio);
        }

        /// <summary>
        /// Fetches auxiliary devices, then audio manager devices, then targets, one after another;
        /// the speaker label and integration flag are notified once the new lists are in place.
        /// </summary>
        private async Task GetAuxAudioDevicesAsync()
        {
            IsAudioLoading = true;

            // Get ACS auxiliary audio devices
            var acsAuxAudioDevices = await cameraAudioService.GetAudioDevicesAsync();
            var acsAudioDevices = acsAuxAudioDevices.ToList();

            // Get Audio Manager devices
            audioManagerDevices = await audioManagerService.GetAudioManagerDevicesAsync();

            // Combine all audio devices
            acsAuxDevices = acsAudioDevices;
            // The combined list is rebuilt from both sources on each load instead of being
            // appended, so repeated loads do not duplicate devices.
            audioDevices = acsAudioDevices.Concat(audioManagerDevices).ToList();

            // Build tree structure from Audio Manager targets
            var aamTargets = await audioManagerService.GetAudioManagerTargetsAsync();
            audioManagerTargetTreeItems = AudioManagerTargetTreeItemViewModel.BuildTree(aamTargets);
            OnPropertyChanged(nameof(IsActiveAudioManagerIntegration));
            OnPropertyChanged(nameof(SpeakerLabel));

            IsAudioLoading = false;
        }

        /// <summary>
        /// Apply needs no save in progress, at least one change from the baseline, and no encoder
        /// shared between profiles.
        /// </summary>
        private bool CanApply() => !IsSaving && HasMediaProfileModifications() && HasDifferentSelectedEncoders;

        /// <summary>
        /// Compares each editable value with the baseline; any difference counts as a modification.
        /// Speaker equality is checked both by instance and by internal device and output ids.
        /// </summary>
        private bool HasMediaProfileModifications()
        {
            if (originalConfiguration is null)
            {
                return false;
            }

            var hasSameDefaultConstructs = originalConfiguration.High.IsSameAs(HighProfile!)
                                           && originalConfiguration.Medium.IsSameAs(MediumProfile!)
                                           && originalConfiguration.Low.IsSameAs(LowProfile!);

            if (hasSameDefaultConstructs
                && originalConfiguration.IncludeVideoAnalytics == IncludeVideoAnalytics
                && originalConfiguration.UseFfmpegRtspClient == IncludeFfmpegOption
                && originalConfiguration.MicrophoneSource == SelectedMicrophone
                && originalConfiguration.SpeakerSource == SelectedSpeaker
                && originalConfiguration?.SpeakerSource?.InternalSpeakerDevice?.SpeakerInternalDeviceId == SelectedSpeaker?.InternalSpeakerDevice?.SpeakerInternalDeviceId
                && originalConfiguration?.SpeakerSource?.InternalSpeakerDevice?.SelectedSpeakerInternalOutputId == SelectedSpeaker?.InternalSpeakerDevice?.SelectedSpeakerInternalOutputId
                && originalConfiguration.MicrophoneUsage == SelectedMicrophoneUsage
                && originalConfiguration.BufferDuration == BufferDuration
                && originalConfiguration.ShowAutotrackingZones == ShowAutotrackingZones
                && originalConfiguration.ShowAutotrackingObjects == ShowAutotrackingObjectIndicators
                && originalConfiguration.IsRemovableOverlaysEnabled == IsRemovableOverlaysEnabled
                && AamTargetIdsEqual(originalConfiguration.AamTargetIds, selectedAudioManagerTargetIds))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null equals only null; otherwise the lists are compared as sets. Example: [3,1] and
        /// [1,3,3] are equal, while [1] and null are not.
        /// </summary>
        private static bool AamTargetIdsEqual(IReadOnlyList<int>? a, IReadOnlyList<int>? b)
        {
            if (a is null && b is null) return true;
            if (a is null || b is null) return false;
            var setA = new HashSet<int>(a);
            return setA.SetEquals(b);
        }

        /// <summary>
        /// A real source is any entry other than the null source and the entry with Id -2.
        /// </summary>
        private static bool HasRealAudioSources(IList<AudioSourceViewModel> audioSources) => audioSources.Any(audioSource => audioSource != AudioSourceViewModel.NullSource && audioSource.Id != -2);

        /// <summary>
        /// Configurable means ready, connected, not upgrading firmware and not a demo camera.
        /// </summary>
        private static bool IsConfigurable(CameraViewModel viewModel) => viewModel.IsReadyForConfiguration
                                                                                   && viewModel.Camera.Device.NetworkStatus == NetworkStatus.Connected
                                                                                   && viewModel.Camera.Device.MaintenanceStatus != MaintenanceStatus.UpgradingFirmware
                                                                                   && !viewModel.Camera.IsDemoCamera;

        /// <summary>
        /// An empty camera list gives false, because the count check runs before All.
        /// </summary>
        private static bool ShouldIncludeBuiltInAudio(IReadOnlyList<CameraStreamingViewModel> cameras) =>
            cameras.Count > 0 && cameras.All(camera => camera.ApiMode == ApiModeDto.Onvif);

        /// <summary>
        /// Saves to configurable cameras, computed before their readiness is cleared, since
        /// GetConfigurableCameras skips cameras that are not ready.
        /// </summary>
        private async Task ExecuteSaveCameraMediaProfilesAsync()
        {
            var configurableCameras = GetConfigurableCameras().ToList();
            if (configurableCameras.Count == 0)
            {
                Log.Warn("No configurable cameras to save");
                return;
            }

            try
            {
                IsSaving = true;
                foreach (var viewModel in configurableCameras)
                {
                    // Clearing readiness makes camera-list updates and background refreshes skip
                    // or disable the page while the upload runs.
                    viewModel.IsReadyForConfiguration = false;
                }
                // Telemetry compares per-camera settings captured before the upload with those
                // read after the camera list refresh.
                var oldCameraConfigurations = GetStreamingProfileTelemetryProperties(configurableCameras);

                // External updates are suppressed while the upload and the explicit camera refresh
                // run, so the list is not reloaded halfway.
                using (Cameras.SuppressExternalUpdates())
                {
                    await UpdateMediaProfileAsync(configurableCameras);
                    var cameraIds = configurableCameras.Select(c => new CameraId(c.Camera)).ToList();
                    await Cameras.UpdateAsync(cameraIds, false, cts?.Token ?? CancellationToken.None);
                }
                // Devices are reloaded after saving so the audio lists reflect the new state.
                await GetAuxAudioDevicesAsync();
                var newCameraConfigurations = GetStreamingProfileTelemetryProperties(configurableCameras);
                SendMediaProfileChangeTelemetry(configurableCameras, oldCameraConfigurations, newCameraConfigurations);
                Log.Info("Successfully saved streaming profiles for {0} cameras", configurableCameras.Count);
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Error("Failed to save camera media profiles: {0}", exception);
                foreach (var viewModel in configurableCameras)
                {
                    viewModel.IsReadyForConfiguration = true;
                }
            }
            finally
            {
                IsSaving = false;
                // Readiness is restored for any camera still marked busy, then the page refreshes
                // from the updated cameras.
                foreach (var viewModel in configurableCameras.Where(viewModel => !viewModel.IsReadyForConfiguration))
                {
                    viewModel.IsReadyForConfiguration = true;
                }
                RefreshCommonProperties();
            }
        }

        // If for some reason something fails we will not update the original configuration, not necessarily all camera settings might have been updated on server
        private async Task UpdateMediaProfileAsync(List<CameraStreamingViewModel> configurableCameras)
        {
            // The new state is built once from the controls' copies and current selections; each
            // camera then gets its own audio values merged in through With.
            var configurationDtos = configurableCameras.Select(c => c.MediaProfileConfigurationsDto).ToList();
            var newConfiguration = new MediaProfileConfigurationState(IncludeVideoAnalytics, IncludeFfmpegOption, HighProfile!.GetCopy(),
                                                                      MediumProfile!.GetCopy(), LowProfile!.GetCopy(), SelectedMicrophone,
                                                                      SelectedSpeaker, SelectedMicrophoneUsage, BufferDuration,
                                                                      ShowAutotrackingZones, ShowAutotrackingObjectIndicators,
                                                                      GetNewIsRemovableOverlaysEnabledConfig(), selectedAudioManagerTargetIds);

            var updates = configurationDtos
                .Select((currentOldConfiguration) =>
                {
                    // Each configuration is matched to its camera by camera id and server id;
                    // configurations without a match are skipped with a warning.
                    var cameraViewModel = configurableCameras.FirstOrDefault(camera => camera?.Camera?.Id == currentOldConfiguration?.CameraId &&
                                                                                       camera?.Camera?.ServerId.Value == currentOldConfiguration?.ServerId);
                    var camera = cameraViewModel?.Camera;
                    if (camera == null)
                    {
                        Log.Warn($"Skipping media profile update for camera id {currentOldConfiguration?.CameraId}");
                        return null;
                    }
                    
                    try
                    {
                        var mediaProfileUpdateDto = StreamingProfilesHelper.CreateMediaProfileUpdateDto(currentOldConfiguration, camera, newConfiguration.With(
                            microphoneSource: GetSelectedOrOldMicrophone(currentOldConfiguration),
                            speakerSource: GetSelectedOrOldSpeaker(currentOldConfiguration),
                            microphoneUsageType: GetSelectedOrOldMicrophoneUsage(currentOldConfiguration)),
                            selectedAudioManagerTargetIds);

                        // If VideoAnalytics has been manually removed from MediaProfileConfigurationDto, then don't send an empty VideoAnalytics to the protocol, MediaStreamingApi
                        if (IsOnvifDevice(cameraViewModel!) && !currentOldConfiguration.HasVideoAnalytics)
                        {
                            mediaProfileUpdateDto.VideoAnalytics = null;
                        }
                        
                        return mediaProfileUpdateDto;
                    }
                    catch (Exception exception) when (exception.IsNotFatal())
                    {
                        Log.Warn($"Failed to create MediaProfileUpdateDto for camera {currentOldConfiguration?.CameraId}: {exception}");
                        return null;
                    }
                })
                .Where(x => x is not null)
                .ToArray();

            // Cameras whose update could not be built were already dropped; any failed upload
            // keeps the old baseline, so the edits still count as unsaved.
            var failedUpdates = (await mediaProfileService.UploadMediaProfilesAsync(updates, this)).ToList();
            if (failedUpdates.Any())
            {
                Log.Warn(
                    $"Media profile update failed for {failedUpdates.Count} cameras. Keeping original configuration state.");
                return;
            }

            // The update succeeded for all cameras recently configured, we can update the original configuration to match the new one.
            originalConfiguration = newConfiguration;
        }

        /// <summary>
        /// Refreshes only when no save runs, every ready selected camera is ready, and there are no
        /// pending edits, so outside updates never overwrite work in progress.
        /// </summary>
        private void OnCameraListUpdated(object? sender, CameraUpdatedEventArgs e)
        {
            if (IsSaving)
            {
                Log.Trace("OnCameraListUpdated: Save in progress, skipping refresh");
                return;
            }

            // Don't refresh cameras that are not ready for configurations
            if (GetSelectedCameras().Any(c => !c.IsReadyForConfiguration))
            {
                Log.Trace("OnCameraListUpdated: Selected cameras not ready, skipping refresh");
                return;
            }

            // Don't refresh cameras when changes are pending to allow the user to finish the configuration
            if (HasMediaProfileModifications())
            {
                Log.Trace("OnCameraListUpdated: Pending changes exist, skipping refresh");
                return;
            }

            RefreshCommonProperties();
        }

        /// <summary>
        /// Replaces the token source so any refresh still running for the previous selection is
        /// cancelled before the new one starts.
        /// </summary>
        private void SetCommonProperties()
        {
            if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
            }
            cts = new CancellationTokenSource();

            RefreshCommonProperties();
        }

        /// <summary>
        /// Selection changes go through SetCommonProperties; non-fatal failures are only logged so
        /// the change event does not fail.
        /// </summary>
        private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                SetCommonProperties();
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Failed to refresh profiles on selection change: {0}", exception);
            }
        }

        // Keep the removable overlay setting if any profile keeps its format or uses AV1
        private bool? GetNewIsRemovableOverlaysEnabledConfig()
        {
            if (IsSelectedVideoFormatEmptyOrExpectedFormat(HighProfile, Av1String)
                || IsSelectedVideoFormatEmptyOrExpectedFormat(MediumProfile, Av1String)
                || IsSelectedVideoFormatEmptyOrExpectedFormat(LowProfile, Av1String))
            {
                return IsRemovableOverlaysEnabled;
            }

            return false;
        }
        
        /// <summary>
        /// An empty or null format counts as a match, meaning the current format is kept.
        /// </summary>
        private bool IsSelectedVideoFormatEmptyOrExpectedFormat(MediaProfileControlViewModel profile, string expectedFormat) => 
            profile.SelectedVideoFormat == expectedFormat || string.IsNullOrEmpty(profile.SelectedVideoFormat);

        /// <summary>
        /// No selection gives the entry with Id -2; any selection except Id -3 is used as is. For
        /// Id -3 the camera's previous audio setup decides: none gives -2, no previous device gives
        /// -1 with -2 as fallback, else the entry with the same device id, or -2.
        /// </summary>
        private AudioSourceViewModel GetSelectedOrOldMicrophone(MediaProfileConfigurationsDto oldConfiguration)
        {
            var defaultMicrophone = Microphones.FirstOrDefault(microphoneSource => microphoneSource.Id == -2);
            if (SelectedMicrophone == null)
            {
                return defaultMicrophone;
            }

            if (SelectedMicrophone.Id != -3)
            {
                return SelectedMicrophone;
            }

            // Reset microphone if no previous microphone set
            if (oldConfiguration == null || !oldConfiguration.MicrophoneDeviceId.HasValue && !oldConfiguration.LiveViewAudio && !oldConfiguration.RecordAudio)
            {
                return defaultMicrophone;
            }

            // Prefer built-in microphone before falling back to default
            if (!oldConfiguration.MicrophoneDeviceId.HasValue)
            {
                return Microphones.FirstOrDefault(microphoneSource => microphoneSource.Id == -1) ?? defaultMicrophone;
            }

            // Return the same external microphone if currently set microphone is unavailable
            return Microphones
                       .FirstOrDefault(microphoneSource => microphoneSource.DeviceId == oldConfiguration.MicrophoneDeviceId!.Value)
                   ?? defaultMicrophone;
        }

        /// <summary>
        /// Mirrors the microphone rule; for Id -3 the match must agree on device id and on internal
        /// speaker device and output id, falling back to -1, then -2.
        /// </summary>
        private AudioSourceViewModel GetSelectedOrOldSpeaker(MediaProfileConfigurationsDto oldConfiguration)
        {
            var defaultSpeaker = Speakers.FirstOrDefault(speakerSource => speakerSource.Id == -2);
            if (SelectedSpeaker == null)
            {
                return defaultSpeaker;
            }

            if (SelectedSpeaker.Id != -3)
            {
                return SelectedSpeaker;
            }

            // Reset speaker if no previous speaker set
            var oldConfigurationSpeakerDeviceId = oldConfiguration?.SpeakerDeviceId;
            if (oldConfigurationSpeakerDeviceId == null)
            {
                return defaultSpeaker;
            }

            // Return the same external speaker if currently set speaker is unavailable
            return Speakers.FirstOrDefault(speakerSource => 
                       speakerSource.DeviceId == oldConfiguration.SpeakerDeviceId
                       && speakerSource.InternalSpeakerDevice?.SpeakerInternalDeviceId == oldConfiguration.SelectedInternalSpeakerDevice?.SpeakerInternalDeviceId
                       && speakerSource.InternalSpeakerDevice?.SelectedSpeakerInternalOutputId == oldConfiguration.SelectedInternalSpeakerDevice?.SelectedSpeakerInternalOutputId) 
                   ?? Speakers.FirstOrDefault(speakerSource => speakerSource.Id == -1) 
                   ?? defaultSpeaker;
        }

        /// <summary>
        /// KeepCurrentSettings is turned into a concrete usage built from the camera's existing
        /// live-view and recording audio flags.
        /// </summary>
        private MicrophoneUsageType GetSelectedOrOldMicrophoneUsage(MediaProfileConfigurationsDto oldConfiguration) => SelectedMicrophoneUsage is not MicrophoneUsageType.KeepCurrentSettings
            ? SelectedMicrophoneUsage
            : StreamingProfilesAudioHelper.LiveViewAndRecordingsToMicrophoneUsage(oldConfiguration.LiveViewAudio, oldConfiguration.RecordAudio);

        /// <summary>
        /// Keyed by camera id; cameras without an int id are left out and so get no telemetry.
        /// </summary>
        private static Dictionary<int, StreamingProfileTelemetryProperties> GetStreamingProfileTelemetryProperties(List<CameraStreamingViewModel> configurableCameras)
        {
            var cameraConfigurations = new Dictionary<int, StreamingProfileTelemetryProperties>();
            foreach (var viewModel in configurableCameras)
            {
                if (viewModel.Camera.Id is int cameraId)
                {
                    cameraConfigurations[cameraId] = new StreamingProfileTelemetryProperties(viewModel.MediaProfileConfigurationsDto);
                }
            }

            return cameraConfigurations;
        }

        /// <summary>
        /// A new server may bring new audio devices, so the device lists are reloaded without
        /// awaiting.
        /// </summary>
        private void OnServerAdded(object? sender, ServersChangedEventArgs e)
        {
            GetAuxAudioDevicesAsync().CrashOnFaulted();
        }

        /// <summary>
        /// A disconnect or reconnect marks that server's ready selected cameras as busy and
        /// disables the page; a later connect refreshes. Other states are ignored.
        /// </summary>
        private void OnServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
        {
            try
            {
                if (e.NewConnectionState == ServerConnectionState.Disconnected ||
                    e.NewConnectionState == ServerConnectionState.Reconnecting)
                {
                    var affected = GetSelectedCameras().Where(c => c.ServerId == e.ServerId).ToList();
                    if (affected.Count > 0)
                    {
                        dispatcherService.DispatchOnUIThreadAsync(() =>
                        {
                            foreach (var camera in affected)
                            {
                                camera.IsReadyForConfiguration = false;
                            }
                            IsConfigurationEnabled = false;

                            // Saving is also reset and requery forced, so the commands re-evaluate
                            // after the connection loss.
                            IsSaving = false;
                            CommandManager.InvalidateRequerySuggested();
                        }).CrashOnFaulted();
                    }
                }

                if (e.NewConnectionState == ServerConnectionState.Connected)
                {
                    try
                    {
                        RefreshCommonProperties();
                        CommandManager.InvalidateRequerySuggested();
                    }
                    catch (Exception exception) when (exception.IsNotFatal())
                    {
                        Log.Warn("Failed to refresh properties on server reconnect: {0}", exception);
                    }
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Failed to handle server connection state change: {0}", exception);
            }
        }

        /// <summary>
        /// Only ready cameras count; every item is cast, so a selected item of another type throws.
        /// </summary>
        private IReadOnlyList<CameraStreamingViewModel> GetSelectedCameras() => SelectedCameras.Cast<CameraStreamingViewModel>()
            .Where(c => c.IsReadyForConfiguration)
            .ToList();

        private IReadOnlyList<CameraStreamingViewModel> GetConfigurableCameras() => GetSelectedCameras()
            .Where(IsConfigurable)
            .ToList();

        /// <summary>
        /// Falls back to all ready selected cameras when none is configurable.
        /// </summary>
        private IReadOnlyList<CameraStreamingViewModel> GetCamerasForConfiguration()
        {
            var configurableCameras = GetConfigurableCameras();
            return configurableCameras.Count > 0 ? configurableCameras : GetSelectedCameras();
        }

        private void SendMediaProfileChangeTelemetry(
            List<CameraStreamingViewModel> configurableCameras,
            Dictionary<int, StreamingProfileTelemetryProperties> oldCameraConfigurations,
            Dictionary<int, StreamingProfileTelemetryProperties> newCameraConfigurations)
        {
            foreach (var camera in configurableCameras)
            {
                if (camera.Camera.Id is int cameraId &&
                    oldCameraConfigurations.TryGetValue(cameraId, out var oldSettings) &&
                    newCameraConfigurations.TryGetValue(cameraId, out var newSettings))
                {
                    SendMediaProfileChangeTelemetry(camera, oldSettings, newSettings);
                }
            }
        }

        /// <summary>
        /// A profile enters the event only when both old and new settings exist and a diff is
        /// found; no event is sent without a diff.
        /// </summary>
        private void SendMediaProfileChangeTelemetry(CameraStreamingViewModel camera, StreamingProfileTelemetryProperties oldSettings, StreamingProfileTelemetryProperties newSettings)
        {
            var telemetryProperties = new TelemetryProperties();

            if (oldSettings.HighProfile != null && newSettings.HighProfile != null)
            {
                string highProfileDiff = TelemetryHelper.TryGetDiff(oldSettings.HighProfile, newSettings.HighProfile);
                if (highProfileDiff != null)
                {
                    telemetryProperties[TelemetryProperty.StreamingSettingsChangeHighProfile] = highProfileDiff;
                }
            }

            if (oldSettings.MediumProfile != null && newSettings.MediumProfile != null)
            {
                string mediumProfileDiff = TelemetryHelper.TryGetDiff(oldSettings.MediumProfile, newSettings.MediumProfile);
                if (mediumProfileDiff != null)
                {
                    telemetryProperties[TelemetryProperty.StreamingSettingsChangeMediumProfile] = mediumProfileDiff;
                }
            }

            if (oldSettings.LowProfile != null && newSettings.LowProfile != null)
            {
                string lowProfileDiff = TelemetryHelper.TryGetDiff(oldSettings.LowProfile, newSettings.LowProfile);
                if (lowProfileDiff != null)
                {
                    telemetryProperties[TelemetryProperty.StreamingSettingsChangeLowProfile] = lowProfileDiff;
                }
            }

            if (telemetryProperties.Any())
            {
                telemetryProperties[TelemetryProperty.AffectedCameras] = camera.Camera.Device.MacAddress;
                CA.Core.Telemetering.Telemetry.Event(TelemetryCategory.Cameras, "StreamingProfileChange", telemetryProperties);
            }
        }
        
        /// <summary>
        /// The selection is applied only when the dialog returns true, through the setter with its
        /// full side effects.
        /// </summary>
        private void SelectMicrophone()
        {
            var dialogViewModel = new SelectAudioSourceDialogViewModel(
                Resources.StreamingProfilesView_SelectMicrophoneTitle,
                Resources.StreamingProfilesAudioSourceDialog_SelectMicrophoneSubTitle,
                Resources.StreamingProfilesAudioSourceDialog_SelectMicrophoneDescription,
                Resources.SelectAudioSourceDialog_AudioInputColumn,
                acsMicrophones,
                audioManagerMicrophones,
                IsActiveAudioManagerIntegration,
                SelectedMicrophone);

            if (viewService.ShowDialog<SelectAudioSourceDialog>(this, dialogViewModel) == true)
            {
                SelectedMicrophone = dialogViewModel.SelectedAudioSource;
            }
        }

        /// <summary>
        /// Target ids come back only in tree mode with at least one target; otherwise the dialog's
        /// single source is used and any targets are cleared.
        /// </summary>
        private void SelectSpeaker()
        {
            var cameras = GetCamerasForConfiguration();
            // Any ONVIF camera in the selection blocks choosing targets: a warning is shown and
            // the previous selection stays unchanged.
            var hasAamCamera = cameras.Any(camera => camera.ApiMode == ApiModeDto.Onvif);

            var title = IsActiveAudioManagerIntegration
                ? Resources.StreamingProfilesView_SelectSpeakerOrZoneTitle
                : Resources.StreamingProfilesView_SelectSpeakerTitle;
            var subTitle = IsActiveAudioManagerIntegration
                ? Resources.StreamingProfilesAudioSourceDialog_SpeakersAndZones
                : Resources.StreamingProfilesAudioSourceDialog_SelectSpeakerSubTitle;

            var selectedServerIds = cameras.Select(camera => camera.ServerId).Distinct().ToList();
            // The target tree is cut down to the servers of the cameras shown before it is passed
            // to the dialog.
            var filteredTargetTreeItems = FilterAudioManagerTargetTreeItems(audioManagerTargetTreeItems, selectedServerIds);

            var dialogViewModel = new SelectAudioSourceDialogViewModel(
                title,
                subTitle,
                Resources.StreamingProfilesAudioSourceDialog_SelectSpeakerDescription,
                Resources.SelectAudioSourceDialog_AudioOutputColumn,
                acsSpeakers,
                audioManagerSpeakers,
                IsActiveAudioManagerIntegration,
                SelectedSpeaker,
                audioManagerTargetTreeItems: filteredTargetTreeItems,
                preSelectedTargetIds: SelectedAudioManagerTargetIds);

            OnPropertyChanged(nameof(dialogViewModel));

            if (viewService.ShowDialog<SelectAudioSourceDialog>(this, dialogViewModel) != true) return;

            // ONVIF cameras cannot use audio manager targets; show a warning when targets are selected
            if (hasAamCamera && dialogViewModel.IsTreeViewMode && dialogViewModel.SelectedTargets.Count > 0)
            {
                viewService.ShowMessageBox(this, Resources.SetHttpsConfigurationDialog_OnvifInfo, Resources.StreamingProfilesView_SelectSpeakerTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (dialogViewModel.IsTreeViewMode && dialogViewModel.SelectedTargets.Count > 0)
            {
                SetSpeakerSelection(dialogViewModel.SelectedTargets.Select(t => t.Id).ToList(), null);
            }
            else
            {
                SetSpeakerSelection(null, dialogViewModel.SelectedAudioSource);
            }
        }

        /// <summary>
        /// Searches the ACS dialog list, not Microphones; if it holds no entry with Id -2 the
        /// selection is left unchanged.
        /// </summary>
        private void ClearMicrophone()
        {
            var noAudioMicrophone = acsMicrophones?.FirstOrDefault(m => m.Id == -2);
            if (noAudioMicrophone is not null)
            {
                SelectedMicrophone = noAudioMicrophone;
            }
        }

        /// <summary>
        /// An empty or null tree gives an empty result; an empty or null server list returns the
        /// tree unfiltered.
        /// </summary>
        private static IReadOnlyList<AudioManagerTargetTreeItemViewModel> FilterAudioManagerTargetTreeItems(
            IReadOnlyList<AudioManagerTargetTreeItemViewModel> targetTreeItems,
            IReadOnlyList<ServerId> serverIds)
        {
            if (targetTreeItems is null || targetTreeItems.Count == 0)
                return Array.Empty<AudioManagerTargetTreeItemViewModel>();

            if (serverIds is null || serverIds.Count == 0)
                return targetTreeItems;

            return targetTreeItems.Where(target => serverIds.Contains(target.ServerId)).ToList();
        }

        /// <summary>
        /// Like ClearMicrophone, but goes through SetSpeakerSelection so any audio manager targets
        /// are cleared as well.
        /// </summary>
        private void ClearSpeaker()
        {
            var noAudioSpeaker = acsSpeakers?.FirstOrDefault(s => s.Id == -2);
            if (noAudioSpeaker is not null)
            {
                SetSpeakerSelection(null, noAudioSpeaker);
            }
        }
    }
}
