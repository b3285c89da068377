/*
 * Drives the camera recording-storage configuration page. It loads storage disks and schedules
 * from every known server and turns the current camera selection into shared settings: disk, keep
 * time, failover or fallback, edge-storage download and playback, and download schedule. On Apply
 * it builds one update per selected camera and sends them to that camera's server. Selection
 * changes, camera updates and reconnects all pass through RefreshCommonProperties, which waits
 * briefly on a background task and then writes the shared values on the UI thread. OnLoadedAsync
 * must run before any refresh can happen, because it creates refreshCts. activeUpdates, isSaving
 * and suppressApplyEnabledUpdates keep cameras that are being saved out of refreshes and out of
 * the Apply check.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Configuration.Rules.Controls.ScheduleSetting;
using Client.Configuration.Schedules;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Storage.Management;
using Client.Configuration.Storage.Management.Data;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using AddCameraResultDto = WindowsClientApi.Video.Recording.AddCameraResultDto;
using WindowsClientApi.Video.Bookmarks;
using Application = System.Windows.Application;

namespace Client.Configuration.Cameras.Record.UI.Storage


{
    /// <summary>
    /// Page view model for choosing recording storage. HasUnsavedChanges and IsApplyEnabled both
    /// come from CanApply, so every user-editable setter below has to call
    /// UpdateIsApplyEnabledNotification to keep the Apply button in step.
    /// </summary>
    internal class StorageSelectionViewModel : StorageConfigurationItemBase
    {
        /// <summary>
        /// Used for two server calls: the edge-storage status query made before enabling failover,
        /// and the final batch update of recording storages.
        /// </summary>
        private readonly ICameraRecordingStorageService cameraRecordingStorageService;
        /// <summary>
        /// Source of each server's disk list. GetDisksAsync flattens these lists into
        /// storageModels.
        /// </summary>
        private readonly IStorageInformationService storageInformationService;
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Refreshes compute on a pool thread, so every write to bound properties that happens
        /// inside them is routed through this dispatcher onto the UI thread.
        /// </summary>
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Wraps the server update call in a progress dialog; see UpdateSettingsAsync.
        /// </summary>
        private readonly IProgressService progressService;
        /// <summary>
        /// Shared filter text. It is read into FilterText on load and written back on unload, so
        /// the filter carries over between configuration pages.
        /// </summary>
        private readonly IConfigurationFilterService configurationFilterService;
        /// <summary>
        /// Its SdCardStorage flag decides whether the edge download and playback checkboxes drive
        /// the update or whether defaults derived from failover are used.
        /// </summary>
        private readonly IDevelopmentFeatures developmentFeatures;
        /// <summary>
        /// Supplies the schedules of all servers. Each schedule carries a ServerId and is filtered
        /// per selection later.
        /// </summary>
        private readonly IScheduleService scheduleService;

        /// <summary>
        /// Keep time used in two cases: when the user leaves "unlimited" with no limited value set,
        /// and when an unlimited selection is loaded, so the field already shows 90 days once the
        /// checkbox is cleared.
        /// </summary>
        private static readonly TimeSpan DefaultKeepTime = TimeSpan.FromDays(90);
        /// <summary>
        /// True while UpdateSettingsAsync runs. OnCameraListLoaded uses it to keep the camera
        /// progress indicator visible until the save finishes.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// Set by the Cameras.Loaded event. After a save, ShowCameraProgress stays on only if the
        /// list has not finished loading yet.
        /// </summary>
        private bool isCameraListLoaded;
        /// <summary>
        /// While true, OnCameraUpdated and OnSelectedCamerasChanged return early, so reloads
        /// triggered by the save do not overwrite the form mid-save.
        /// </summary>
        private bool isSaving; 
        /// <summary>
        /// Set for the duration of a save so that property changes made by the save itself do not
        /// recompute IsApplyEnabled; the save disables Apply directly instead.
        /// </summary>
        private bool suppressApplyEnabledUpdates;
        /// <summary>
        /// Token source of the latest pending refresh. Each RefreshCommonProperties call cancels
        /// and replaces it, so only the newest refresh writes to the UI. It is null before
        /// OnLoadedAsync and after OnUnloaded, which turns refreshing off.
        /// </summary>
        private CancellationTokenSource refreshCts;
        /// <summary>
        /// Disks of all servers in one list. It is set to null when the server list could not be
        /// read, in which case TryGetCommonDisk offers no disk and ValidateStorageIds skips its
        /// check. Disks is the per-selection subset shown to the user.
        /// </summary>
        private IList<StorageModel> storageModels;
        /// <summary>
        /// Schedules of every server. SetCommonSchedule and UpdateScheduleListsAsync filter it by
        /// the selected cameras' server.
        /// </summary>
        private IList<ScheduleModel> allServerScheduleModels;
        /// <summary>
        /// Cameras currently being saved, keyed by CameraId. All cameras in one save share the same
        /// token source. A disconnect or an unload cancels these entries, and IsCameraUpdating
        /// excludes them from CanApply.
        /// </summary>
        private readonly ConcurrentDictionary<CameraId, CancellationTokenSource> activeUpdates = new();

        public StorageSelectionViewModel(ICameraRecordingStorageService cameraRecordingStorageService,
            IStorageInformationService storageInformationService,
            IViewService viewService,
            Func<CameraStorageConcurrentObservableCollection> cameraProvider,
            IServerInformationService serverInformationService,
            IDispatcherService dispatcherService,
            IProgressService progressService,
            IConfigurationFilterService configurationFilterService,
            IDevelopmentFeatures developmentFeatures,
            IScheduleService scheduleService,
            Func<ScheduleSettingViewModel> scheduleSettingViewModelProvider)
            : base(viewService)
        {
            this.cameraRecordingStorageService =
                cameraRecordingStorageService;
            this.storageInformationService = storageInformationService;
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.dispatcherService = dispatcherService;
            this.progressService = progressService;
            this.configurationFilterService = configurationFilterService;
            this.developmentFeatures = developmentFeatures;
            this.scheduleService = scheduleService;

            // A fresh collection comes from the factory for each view model. Its permission check
            // uses the base class's HasAccess.
            Cameras = cameraProvider();
            Cameras.CheckPermissions = HasAccess;
            // Holds objects because the view fills it. GetSelectedCamerasList keeps only
            // CameraRecordingStorageViewModel entries and looks them up again in Cameras.
            SelectedCameras = new ObservableCollection<object>();
            // Apply runs the whole save sequence in UpdateSettingsAsync.
            ApplyCommand = new RelayCommandAsync(UpdateSettingsAsync);

            // Both lists start empty rather than null, so CanApply, SetCommonSchedule and the
            // bindings work before the first load completes.
            Disks = [];
            allServerScheduleModels = [];
            ScheduleSettingViewModel = scheduleSettingViewModelProvider();
        }

        public override string HelpTopic => "select-storage-devices-to-connect"; 

        public override string AutomationId => "storage_selection_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.StorageSelection;

        public override string Title => Resources.Configuration_Title_CameraStorage;

        public override string ToolTip => Resources.Configuration_StorageSelection_Infotext;

        public override ConfigureItemId NavigationId => ConfigureItemId.StorageSelection;

        /// <summary>
        /// Because this reuses CanApply, it is false when nothing is selected, when the selection
        /// spans servers, or when every changed camera is still being updated.
        /// </summary>
        public override bool HasUnsavedChanges => CanApply();

        public ObservableCollection<object> SelectedCameras
        {
            get => Get<ObservableCollection<object>>(nameof(SelectedCameras));
            set => Set(value, nameof(SelectedCameras));
        }

        public CameraStorageConcurrentObservableCollection Cameras
        {
            get => Get<CameraStorageConcurrentObservableCollection>(nameof(Cameras));
            set => Set(value, nameof(Cameras));
        }

        public bool ShowCameraProgress
        {
            get => Get<bool>(nameof(ShowCameraProgress));
            set => Set(value, nameof(ShowCameraProgress));
        }

        public bool ShowDiskProgress
        {
            get => Get<bool>(nameof(ShowDiskProgress));
            set => Set(value, nameof(ShowDiskProgress));
        }

        /// <summary>
        /// Computed property with no backing store, so code that changes the selection or server
        /// state must raise its change notification itself, as OnSelectedCamerasChanged and the
        /// refresh do.
        /// </summary>
        public bool ShowInfoText => GetSelectedCamerasList()
            .Select(c => c.ServerId)
            .Distinct()
            .Count() > 1;

        /// <summary>
        /// Null means the selected cameras disagree, some unlimited and some limited. In that case
        /// GetKeepTime leaves each camera's own choice alone.
        /// </summary>
        public bool? IsKeepTimeUnlimited
        {
            get => Get<bool?>(nameof(IsKeepTimeUnlimited));
            set
            {
                Set(value, nameof(IsKeepTimeUnlimited));
                // Clearing "unlimited" with no limited value set fills in the 90-day default, so
                // the saved value is never null when the user asked for a limit.
                if (value is false && KeepTime == null)
                {
                    KeepTime = DefaultKeepTime;
                }
                // The bitrate warning depends on whether the effective keep time is unlimited, so
                // it is recomputed on every change.
                List<CameraRecordingStorageViewModel> allSelectedCameras = GetSelectedCamerasList();
                SetShowAverageBitrateWarning(allSelectedCameras);
                UpdateIsApplyEnabledNotification();
            }
        }

        public ConcurrentObservableCollection<StorageModel> Disks
        {
            get => Get<ConcurrentObservableCollection<StorageModel>>();
            set => Set(value);
        }

        /// <summary>
        /// Null means no single disk is shared by the selection, or the selection spans servers.
        /// GetStorageId then keeps each camera's current storage.
        /// </summary>
        public StorageModel SelectedDisk
        {
            get => Get<StorageModel>();
            set
            {
                Set(value);
                // Choosing a disk recomputes the failover and fallback checkbox state, because one
                // checkbox means failover for ordinary disks and fallback for recorder disks.
                OnStorageSelectionChanged(value);
                UpdateIsApplyEnabledNotification();
            }
        }

        /// <summary>
        /// Null while limited means the selected cameras have different limited keep times.
        /// IsSameKeepTime treats that as "no change requested".
        /// </summary>
        public TimeSpan? KeepTime
        {
            get => Get<TimeSpan?>(nameof(KeepTime));
            set
            {
                Set(value, nameof(KeepTime));
                UpdateIsApplyEnabledNotification();
            }
        }

        public bool IsFailOverPartialSupported
        {
            get => Get<bool>(nameof(IsFailOverPartialSupported));
            set => Set(value, nameof(IsFailOverPartialSupported));
        }

        public bool CanSetFailoverRecording
        {
            get => Get<bool>(nameof(CanSetFailoverRecording));
            set => Set(value, nameof(CanSetFailoverRecording));
        }

        /// <summary>
        /// Read straight from the feature toggle. It gates the SD-card edge-storage options in the
        /// view and in the update rules.
        /// </summary>
        public bool IsSdCardStorageFeatureEnabled => developmentFeatures.SdCardStorage;

        public bool ShowFirmwareWarning
        {
            get => Get<bool>(nameof(ShowFirmwareWarning));
            set
            {
                Set(value, nameof(ShowFirmwareWarning));
                // IsFailoverCheckboxEnabled is derived from this value, so its change notification
                // is raised by hand here.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsFailoverCheckboxEnabled)));
            }
        }

        public bool IsFailoverCheckboxEnabled => !ShowFirmwareWarning;

        public bool CanEditFailoverSettings
        {
            get => Get<bool>(nameof(CanEditFailoverSettings));
            set => Set(value, nameof(CanEditFailoverSettings));
        }

        public bool HasOkEdgeStorageStatus
        {
            get => Get<bool>(nameof(HasOkEdgeStorageStatus));
            set => Set(value, nameof(HasOkEdgeStorageStatus));
        }

        public string EdgeStorageWarning
        {
            get => Get<string>(nameof(EdgeStorageWarning));
            set => Set(value, nameof(EdgeStorageWarning));
        }

        public bool CanChangeStorage
        {
            get => Get<bool>(nameof(CanChangeStorage));
            set => Set(value, nameof(CanChangeStorage));
        }

        /// <summary>
        /// One checkbox serves fallback when the target disk is a recorder (IsTelvonexRecorder) and
        /// failover otherwise. Null means the selected cameras differ.
        /// </summary>
        public bool? IsFailoverRecordingEnabled
        {
            get => Get<bool?>(nameof(IsFailoverRecordingEnabled));
            set
            {
                Set(value, nameof(IsFailoverRecordingEnabled));
                UpdateIsApplyEnabledNotification();
            }
        }

        /// <summary>
        /// Null means the selection is mixed. In that case the update keeps the flag on only for
        /// cameras that already had it and can still edit it.
        /// </summary>
        public bool? IsDownloadEdgeStorageRecordingEnabled
        {
            get => Get<bool?>(nameof(IsDownloadEdgeStorageRecordingEnabled));
            set
            {
                Set(value, nameof(IsDownloadEdgeStorageRecordingEnabled));
                UpdateIsApplyEnabledNotification();
            }
        }

        /// <summary>
        /// Same three-state rule as the download flag: null keeps each camera's current playback
        /// setting where the edge storage is usable.
        /// </summary>
        public bool? IsPlaybackEdgeStorageRecordingEnabled
        {
            get => Get<bool?>(nameof(IsPlaybackEdgeStorageRecordingEnabled));
            set
            {
                Set(value, nameof(IsPlaybackEdgeStorageRecordingEnabled));
                UpdateIsApplyEnabledNotification();
            }
        }

        public ScheduleSettingViewModel ScheduleSettingViewModel { get; }

        public bool AnySelected
        {
            get => Get<bool>(nameof(AnySelected));
            set => Set(value, nameof(AnySelected));
        }

        public bool AllSelectedCamerasReady
        {
            get => Get<bool>(nameof(AllSelectedCamerasReady));
            set => Set(value, nameof(AllSelectedCamerasReady));
        }

        public bool ShowAverageBitrateWarning
        {
            get => Get<bool>(nameof(ShowAverageBitrateWarning));
            set => Set(value, nameof(ShowAverageBitrateWarning));
        }

        public bool IsApplyEnabled
        {
            get => Get<bool>(nameof(IsApplyEnabled));
            set => Set(value, nameof(IsApplyEnabled));
        }

        /// <summary>
        /// Counts cameras in activeUpdates at read time. No change notification is raised when
        /// entries are added or removed.
        /// </summary>
        public int UpdatingCameraCount => activeUpdates.Count; 

        /// <summary>
        /// Writes through to the shared filter service so the camera list filters as the user
        /// types.
        /// </summary>
        public string FilterText
        {
            get => Get<string>();
            set
            {
                Set(value);
                configurationFilterService.FilterText = value;
            }
        }

        public bool ShowCertificateWarning
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Load order matters. Flags are reset first. refreshCts is created before any handler can
        /// fire, because RefreshCommonProperties does nothing while it is null. Event handlers are
        /// attached before Subscribe, so the initial Loaded event is not missed.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            isCameraListLoaded = false;
            isSaving = false;
            ShowCameraProgress = true;
            CanChangeStorage = true;

            // Creating this token source is what enables refreshing for this page visit.
            refreshCts = new CancellationTokenSource();

            // Restores the filter the user left on another page. This also pushes the value back
            // into the service through the setter.
            FilterText = configurationFilterService.FilterText;
            Cameras.Loaded += OnCameraListLoaded;
            Cameras.CameraUpdated += OnCameraUpdated;
            SelectedCameras.CollectionChanged += OnSelectedCamerasChanged;

            serverInformationService.ServerAdded += OnServerAdded;
            serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;

            ScheduleSettingViewModel.SchedulesUpdated += OnSchedulesUpdated;
            ScheduleSettingViewModel.PropertyChanged += OnScheduleSettingPropertyChanged;

            // Starts the camera feed, which later raises Loaded and CameraUpdated.
            Cameras.Subscribe();
            // GetServerIds also switches ShowDiskProgress on; GetDisksAsync switches it off when
            // the disks arrive.
            List<ServerId> serverIds = GetServerIds();
            // Disks and schedules load concurrently. Neither load depends on the current
            // selection.
            await Task.WhenAll(
                GetDisksAsync(serverIds),
                GetSchedulesAsync()
            );
            // The selection is empty after load, so the indicators that depend on the selection
            // are reset.
            AnySelected = false;
            ShowCameraProgress = false;
            ShowAverageBitrateWarning = false;
        }

        /// <summary>
        /// Reverses OnLoadedAsync: detaches every handler attached there, empties both collections
        /// and cancels pending work, so a later load starts from a clean state.
        /// </summary>
        public override void OnUnloaded()
        {
            SelectedCameras.CollectionChanged -= OnSelectedCamerasChanged;
            Cameras.Loaded -= OnCameraListLoaded;
            Cameras.CameraUpdated -= OnCameraUpdated;
            // Stops the feed before clearing, so no update repopulates the list after it has been
            // emptied.
            Cameras.Unsubscribe();
            Cameras.Clear();
            serverInformationService.ServerAdded -= OnServerAdded;
            ScheduleSettingViewModel.SchedulesUpdated -= OnSchedulesUpdated;
            ScheduleSettingViewModel.PropertyChanged -= OnScheduleSettingPropertyChanged;
            SelectedCameras.Clear();
            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;

            // Cancelling and then nulling stops an in-flight refresh, which checks refreshCts
            // after its delay. It also makes every later RefreshCommonProperties call return at
            // once.
            refreshCts?.Cancel();
            refreshCts?.Dispose();
            refreshCts = null;

            // Cancels any save still reloading cameras, so it does not touch this view model after
            // unload.
            CancelAllActiveUpdates();
            isSaving = false;

            base.OnUnloaded();
            // Saves the current filter for the next configuration page.
            configurationFilterService.FilterText = FilterText;
        }

        /// <summary>
        /// Raised when the camera feed finishes its initial load. The progress indicator is hidden
        /// unless a save is still running.
        /// </summary>
        private void OnCameraListLoaded(object sender, EventArgs e)
        {
            isCameraListLoaded = true;
            ShowCameraProgress = isUpdating;
        }

        /// <summary>
        /// Rebuilds the selection from the current Cameras entries by CameraId. Items in
        /// SelectedCameras that are older instances of the same camera resolve to the live entry,
        /// items no longer in Cameras drop out, and duplicates collapse to one.
        /// </summary>
        private List<CameraRecordingStorageViewModel> GetSelectedCamerasList()
        {
            HashSet<CameraId> selectedCameraIds = SelectedCameras
                .OfType<CameraRecordingStorageViewModel>()
                .Select(c => new CameraId(c.Camera))
                .ToHashSet();
            // The result keeps the order of Cameras, not the order of selection. Callers that use
            // First() take the first selected camera in list order.
            return Cameras.Where(c => selectedCameraIds.Contains(new CameraId(c.Camera))).ToList();
        }

        /// <summary>
        /// Apply is allowed only when the selection is non-empty, belongs to one server, and at
        /// least one camera that is not being saved differs from the form values.
        /// </summary>
        private bool CanApply()
        {
            List<CameraRecordingStorageViewModel> allSelectedCameras = GetSelectedCamerasList();

            if (!allSelectedCameras.Any())
            {
                return false;
            }

            // Example: two cameras on server A and one on server B give two distinct ids, so the
            // result is false. A disk chosen on one server cannot be applied to cameras on
            // another.
            if (allSelectedCameras.Select(c => c.ServerId).Distinct().Count() != 1)
            {
                return false;
            }

            // One differing camera is enough. Cameras that are in activeUpdates or not ready for
            // configuration are ignored.
            return allSelectedCameras.Any(c => !IsCameraUpdating(c) && HaveSettingsChanged(c.RecordingStorage));
        }

        /// <summary>
        /// Compares each form value with one camera's stored model. A null form value means "mixed"
        /// and never counts as a change.
        /// </summary>
        private bool HaveSettingsChanged(CameraRecordingStorageModel model)
        {
            if (model == null) return false;

            // The schedule counts as changed only when a selected schedule with an id exists and
            // that id differs from the camera's download schedule id.
            ScheduleModel selectedSchedule = ScheduleSettingViewModel?.SelectedSchedule;
            bool hasScheduleChanged = selectedSchedule?.Id != null
                && selectedSchedule.Id!.Value != model.EdgeStorageDownloadScheduleId;

            // Example: the download checkbox is null, so it is ignored; the playback checkbox is
            // true but the model has false, so a change is reported.
            return HasSelectedDiskChanged(model)
                || !IsSameKeepTime(model)
                || HasRecordingToggleChanged(model)
                || (IsDownloadEdgeStorageRecordingEnabled.HasValue
                    && IsDownloadEdgeStorageRecordingEnabled.Value != model.IsDownloadEdgeStorageRecordingEnabled)
                || (IsPlaybackEdgeStorageRecordingEnabled.HasValue
                    && IsPlaybackEdgeStorageRecordingEnabled.Value != model.IsPlaybackEdgeStorageRecordingEnabled)
                || hasScheduleChanged;
        }

        /// <summary>
        /// The single recording checkbox is compared with either the fallback flag or the failover
        /// flag, depending on which one it currently stands for.
        /// </summary>
        private bool HasRecordingToggleChanged(CameraRecordingStorageModel model)
        {
            if (IsFailoverRecordingEnabled == null)
            {
                return false;
            }

            // The checkbox means fallback when the chosen disk is a recorder, or when no disk is
            // chosen and this camera already records to a recorder.
            bool useFallback = (SelectedDisk?.IsTelvonexRecorder ?? false)
                || (SelectedDisk == null && model.IsStorageTelvonexRecorder);

            // With insufficient firmware the checkbox is forced off and disabled, so it cannot
            // express a change and is ignored.
            if (useFallback && ShowFirmwareWarning)
            {
                return false;
            }

            // Example: recorder disk chosen, checkbox true, model fallback false: a change is
            // reported. The failover flag is not consulted in this case.
            bool current = useFallback ? model.IsFallbackRecordingEnabled : model.IsFailoverRecordingEnabled;
            return IsFailoverRecordingEnabled != current;
        }

        /// <summary>
        /// With no disk chosen, each camera keeps its own storage, so there is no disk change. A
        /// model with no storage counts as changed once any disk is chosen.
        /// </summary>
        private bool HasSelectedDiskChanged(CameraRecordingStorageModel model)
        {
            return SelectedDisk != null && SelectedDisk.Id != model?.Storage?.Id;
        }

        /// <summary>
        /// Returns true when the form's keep time does not differ from the model's. A null (mixed)
        /// form value counts as "same", so it alone never enables Apply.
        /// </summary>
        private bool IsSameKeepTime(CameraRecordingStorageModel model)
        {
            // Unlimited matches only a model with no keep time. Example: model 30 days with
            // "unlimited" checked gives false.
            if (IsKeepTimeUnlimited == true)
            {
                return model?.KeepTime == null;
            }

            // Limited or mixed state with no common value means the user has not entered a value,
            // so the model is left as is.
            if (KeepTime == null)
            {
                return true;
            }

            // A model without a keep time is unlimited, so any concrete limited value differs from
            // it.
            if (model?.KeepTime == null || KeepTime == null)
            {
                return false;
            }

            // Example: form 30 days against model 90 days gives false, which makes
            // HaveSettingsChanged report a change.
            return model.KeepTime == KeepTime;
        }

        /// <summary>
        /// A new server can bring new disks and schedules, so both lists are reloaded for all
        /// servers. The tasks are not awaited; CrashOnFaulted handles their faults.
        /// </summary>
        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            List<ServerId> serverIds = GetServerIds();
            GetDisksAsync(serverIds).CrashOnFaulted();
            GetSchedulesAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Schedules were edited elsewhere; the lists are reloaded and re-filtered for the current
        /// selection.
        /// </summary>
        private void OnSchedulesUpdated(object sender, EventArgs e)
        {
            UpdateScheduleListsAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Only a change of the selected schedule affects whether Apply is possible.
        /// </summary>
        private void OnScheduleSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScheduleSettingViewModel.SelectedSchedule))
            {
                UpdateIsApplyEnabledNotification();
            }
        }

        /// <summary>
        /// Reloads every server's schedules, then gives the schedule picker those of the selected
        /// cameras' server. This uses the first selected camera, even when the selection spans
        /// servers.
        /// </summary>
        private async Task UpdateScheduleListsAsync()
        {
            await GetSchedulesAsync();
            List<CameraRecordingStorageViewModel> selectedCameras = GetSelectedCamerasList();
            if (selectedCameras.Any())
            {
                // Filters by the server of the first camera in list order.
                IEnumerable<ScheduleModel> serverSchedules = allServerScheduleModels.Where(
                    s => s.ServerId == selectedCameras.First().ServerId);
                ScheduleSettingViewModel.UpdateScheduleList(serverSchedules.ToList());
            }
        }

        /// <summary>
        /// Only a disconnect, reconnecting or connected state is handled. Each stage has its own
        /// try/catch, so a failure while marking cameras does not stop the connected-state refresh,
        /// and the outer catch only logs.
        /// </summary>
        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            try
            {
                if (e.NewConnectionState == ServerConnectionState.Disconnected ||
                    e.NewConnectionState == ServerConnectionState.Reconnecting)
                {
                    // The keys are copied with ToList before removal, because entries are removed
                    // while iterating. Only cameras on the affected server are cancelled.
                    foreach (CameraId cameraId in activeUpdates.Keys.Where(cameraId => cameraId.ServerId == e.ServerId).ToList())
                    {
                        // TryRemove succeeds on one caller only, so cancel and dispose run at most
                        // once per entry along this path even when a save is finishing at the same
                        // time.
                        if (activeUpdates.TryRemove(cameraId, out CancellationTokenSource cts))
                        {
                            try
                            {
                                cts?.Cancel();
                            }
                            catch (ObjectDisposedException) { }
                            finally
                            {
                                cts?.Dispose();
                            }
                        }
                    }

                    try
                    {
                        // Selected cameras of the lost server can no longer be configured. Marking
                        // them not ready makes CanApply and the refresh skip them until a new
                        // refresh runs.
                        List<CameraRecordingStorageViewModel> selected = GetSelectedCamerasList();
                        List<CameraRecordingStorageViewModel> affected = selected.Where(c => c.ServerId == e.ServerId).ToList();
                        if (affected.Count > 0)
                        {
                            // The event may arrive off the UI thread, so the bound flags and the
                            // cameras' ready state are changed through the dispatcher.
                            dispatcherService.DispatchOnUIThreadAsync(() =>
                            {
                                foreach (CameraRecordingStorageViewModel c in affected)
                                {
                                    c.IsReadyForConfiguration = false;
                                }

                                AnySelected = false;
                                AllSelectedCamerasReady = false;
                                UpdateIsApplyEnabledNotification();
                                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShowInfoText)));
                                // Makes command bindings re-query their CanExecute after the
                                // readiness change.
                                CommandManager.InvalidateRequerySuggested();
                            }).CrashOnFaulted();
                        }
                    }
                    catch (Exception ex) when (ex.IsNotFatal())
                    {
                        Log.Warn("Failed to mark selected cameras as not ready on server disconnect: {0}", ex);
                    }
                }

                // On reconnect the shared values are recomputed with the usual debounce, then the
                // Apply state is rechecked.
                if (e.NewConnectionState == ServerConnectionState.Connected)
                {
                    try
                    {
                        RefreshCommonProperties();
                        UpdateIsApplyEnabledNotification();
                    }
                    catch (Exception ex) when (ex.IsNotFatal())
                    {
                        Log.Warn("Failed to refresh properties on server reconnect: {0}", ex);
                    }
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to cancel active camera updates on server state change: {0}", ex);
            }
        }
        /// <summary>
        /// Switches the disk progress indicator on before reading the servers. On failure it turns
        /// the indicator off, drops the cached disks and returns an empty list, so GetDisksAsync
        /// fetches nothing.
        /// </summary>
        private List<ServerId> GetServerIds()
        {
            try
            {
                ShowDiskProgress = true;
                // Takes a snapshot of the server ids; servers added later are handled by
                // OnServerAdded.
                return serverInformationService.GetAllServerInformation().ToList().Select(s => s.ServerId).ToList();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Setting this to null makes TryGetCommonDisk offer no disks and
                // ValidateStorageIds skip its check.
                storageModels = null;
                Log.Warn(ex);
                ShowDiskProgress = false;
                return [];
            }
        }

        /// <summary>
        /// Collects disks server by server into a new list. It does not clear storageModels on
        /// failure, so the cached disks stay usable until the fetch completes.
        /// </summary>
        private async Task GetDisksAsync(List<ServerId> serverIds)
        {
            List<StorageModel> updatedStorageModels = [];
            foreach (ServerId serverId in serverIds)
            {
                // Each server is fetched on its own. A failing server is logged and skipped while
                // the others still contribute. Example: three servers with one failing give the
                // disks of two.
                try
                {
                    IReadOnlyList<StorageModel> storages =
                        await storageInformationService.GetStoragesAsync(serverId, CancellationToken.None);
                    updatedStorageModels.AddRange(storages);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Could not fetch storages: {ex}");
                }
            }

            // The cache is replaced in one assignment, so readers never see a half-filled list.
            storageModels = updatedStorageModels;
            ShowDiskProgress = false;
        }

        /// <summary>
        /// Sets the picker's loading flag around the fetch, so the view can show that schedules are
        /// still loading.
        /// </summary>
        private async Task GetSchedulesAsync()
        {
            ScheduleSettingViewModel.IsScheduleLoading = true;
            allServerScheduleModels = (await scheduleService.GetAllSchedulesAsync()).ToList();
            ScheduleSettingViewModel.IsScheduleLoading = false;
        }

        private void SetCommonCameraStorageSettings()
        {
            // SelectedCameras change is triggered from the view XAML, at which point the camera ScheduleDataList might not be populated yet.
            // It gets populated from the logic in DataContext.PropertyChangedEventHandler() which might happen after OnSelectedCamerasChanged()
            // We need to delay the handling of schedules and call GetCommonSchedule again for it to work correctly
            RefreshCommonProperties();
        }

        private void RefreshCommonProperties()
        {
            RefreshCommonProperties(debounce: true);
        }

        /// <summary>
        /// Restarts the pending refresh. Any earlier refresh is cancelled, a new token is issued,
        /// and the selection is captured on the calling thread before the background task starts.
        /// </summary>
        private void RefreshCommonProperties(bool debounce)
        {
            // Before load or after unload there is no token source, and nothing is refreshed.
            if (refreshCts == null) return;

            try
            {
                // A token source that was already disposed means unload won the race, so the
                // refresh is abandoned.
                refreshCts.Cancel();
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            // The cancelled source is disposed before it is replaced, so each refresh owns exactly
            // one source.
            refreshCts?.Dispose();
            refreshCts = new CancellationTokenSource();
            CancellationToken ct = refreshCts.Token;

            // The selection is read here rather than inside the task, because SelectedCameras
            // belongs to the UI thread.
            List<CameraRecordingStorageViewModel> selectedCameraModels = GetSelectedCamerasList();

            Task.Run(async () =>
                {
                    if (debounce)
                    {
                        // A 50 ms debounce. A newer call cancels this delay, so only the last of a
                        // burst of selection changes goes on to compute.
                        await Task.Delay(50, ct);
                    }

                    // Checks again after the delay, because unload sets refreshCts to null without
                    // this task's token being observed yet.
                    if (!ct.IsCancellationRequested && refreshCts != null)
                    {
                        await SetCommonPropertiesAsync(selectedCameraModels, ct);
                    }
                }, ct)
                .CrashOnFaulted();
        }

        /// <summary>
        /// Works out the shared values of the captured selection and writes them on the UI thread.
        /// Each dispatched block checks the token first, because a newer refresh may have started
        /// while it was queued.
        /// </summary>
        private async Task SetCommonPropertiesAsync(List<CameraRecordingStorageViewModel> selected, CancellationToken ct)
        {
            try
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                // While any selected camera is being saved or its server is down, the form is
                // disabled instead of showing partial values.
                if (selected.Any(c => !c.IsReadyForConfiguration))
                {
                    await dispatcherService.DispatchOnUIThreadAsync(() =>
                    {
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }

                        AnySelected = false;
                        AllSelectedCamerasReady = false;
                    });
                    return;
                }

                // Only cameras whose device is in service and reachable feed the shared disk, keep
                // time and toggle values.
                List<CameraRecordingStorageViewModel> selectedCamerasStatusOk =
                    selected.Where(c => IsStatusOk(c.Camera)).ToList();

                if (ct.IsCancellationRequested)
                {
                    return;
                }

                bool allSelectedCamerasReady = selected.All(c => c.IsReadyForConfiguration);

                // With no usable camera, nothing can be configured, so Apply is disabled directly.
                if (!selectedCamerasStatusOk.Any())
                {
                    await dispatcherService.DispatchOnUIThreadAsync(() =>
                    {
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }

                        AnySelected = false;
                        AllSelectedCamerasReady = false;
                        IsApplyEnabled = false;
                    });
                    return;
                }

                // All remaining writes happen in one UI-thread block, so the form changes as a
                // single step.
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }

                    // Assigned only when the value differs, to avoid needless change
                    // notifications.
                    if (AllSelectedCamerasReady != allSelectedCamerasReady)
                    {
                        AllSelectedCamerasReady = allSelectedCamerasReady;
                    }

                    // A selection spanning servers cannot share a disk or schedule, so those lists
                    // are emptied and the disk cleared.
                    if (selected.Select(c => c.ServerId).Distinct().Count() > 1)
                    {
                        AnySelected = false;

                        if (storageModels?.Any() == true)
                        {
                            Disks.Clear();
                        }

                        ScheduleSettingViewModel.Schedules.Clear();
                        SelectedDisk = null;
                        return;
                    }

                    // The disk is set first. Its setter runs OnStorageSelectionChanged, and the
                    // branch below needs the chosen disk to tell fallback from failover.
                    StorageModel disk = TryGetCommonDisk(selectedCamerasStatusOk, selected);
                    SelectedDisk = disk;
                    SetCommonSchedule(selected);
                    SetCommonKeepTime(selectedCamerasStatusOk);

                    // The recording checkbox means fallback for recorder disks and failover for
                    // ordinary ones, so each branch loads the matching flag.
                    if (disk?.IsTelvonexRecorder == true)
                    {
                        SetFallbackStatus(selectedCamerasStatusOk);
                    }
                    else
                    {
                        SetFailoverStatus(selectedCamerasStatusOk);
                    }

                    // Edge download and playback are computed from usable cameras only.
                    SetCommonDownloadEdgeStorageRecordingParameters(selectedCamerasStatusOk);
                    SetCommonPlaybackEdgeStorageRecordingParameters(selectedCamerasStatusOk);
                    SetFailoverPartialSupported(selectedCamerasStatusOk);
                    SetShowAverageBitrateWarning(selected);
                    // True when at least one usable camera's edge storage is OK or full.
                    HasOkEdgeStorageStatus = selectedCamerasStatusOk.Any(CameraHasOkEdgeStorageStatus);

                    // The form now holds fresh values, so Apply is rechecked against them.
                    UpdateIsApplyEnabledNotification();

                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShowInfoText)));
                });
            }
            catch (OperationCanceledException)
            {
                Log.Trace("SetCommonPropertiesAsync cancelled");
            }
            catch (ObjectDisposedException)
            {
                Log.Trace("SetCommonPropertiesAsync called after disposal");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to set common properties: {0}", ex);
            }
        }

        /// <summary>
        /// Rebuilds Disks for the selection and returns the disk every usable camera already uses,
        /// or null when they differ or that disk is not offered. It also sets AnySelected as a side
        /// effect.
        /// </summary>
        private StorageModel TryGetCommonDisk(IList<CameraRecordingStorageViewModel> cameraRecordingModels,
            List<CameraRecordingStorageViewModel> allSelectedCameras)
        {
            // Without cached disks nothing can be offered, so the form is marked as having no
            // configurable selection.
            if (storageModels == null || !storageModels.Any())
            {
                AnySelected = false;
                return null;
            }

            // AnySelected is true only for a single-server selection.
            AnySelected = allSelectedCameras.Select(c => c.ServerId).Distinct().Count() == 1;

            // The visible list is rebuilt from scratch on every refresh.
            Disks.Clear();


            // Only disks of the first usable camera's server are offered. Callers have already
            // rejected selections that span servers.
            IList<StorageModel> supported = storageModels
                .Where(d => d.ServerId == cameraRecordingModels.First().ServerId)
                .ToList();

            // Telvonex Recorders can always receive fallback recordings
            if (allSelectedCameras.Any(c => c.CanRecordToTelvonexRecorder))
            {
                // At least one selected camera can record to a recorder, so recorder disks are
                // offered along with the rest.
                Disks.AddRange(supported);
            }
            else
            {
                // All selected cameras already refer to the same storage (telvonex or other)
                bool anyTelvonexSelected = allSelectedCameras.Any(camera => camera.RecordingStorage.IsStorageTelvonexRecorder);

                // Without such a camera, recorder disks are offered only when a selected camera
                // already uses one; otherwise they are hidden.
                Disks.AddRange(anyTelvonexSelected
                    ? supported
                    : supported.Where(storage => storage.IsTelvonexRecorder is not true));
            }

            // Common disk id. Example: usable cameras on disks 3 and 3 give 3. Cameras on 3 and
            // none, or on 3 and 5, give null.
            int? firstDisk = cameraRecordingModels.First().RecordingStorage.Storage?.Id;
            int? commonDiskId = cameraRecordingModels.All(c =>
                    c.RecordingStorage.Storage == null ? firstDisk == null : c.RecordingStorage.Storage.Id == firstDisk)
                ? firstDisk
                : null;

            // Looks the id up in the filtered Disks, so a shared disk that is hidden by the filter
            // above yields null.
            return Disks.FirstOrDefault(d => d.Id == commonDiskId);
        }

        /// <summary>
        /// Fills the schedule picker with the server's schedules and selects the schedule shared by
        /// the selected cameras, as GetCommonSchedule decides from the schedules they use.
        /// </summary>
        private void SetCommonSchedule(List<CameraRecordingStorageViewModel> allSelectedCameras)
        {
            // Cleared first, so a selection that spans servers leaves the picker empty.
            ScheduleSettingViewModel.Schedules.Clear();

            if (allSelectedCameras.Select(c => c.ServerId).Distinct().Count() != 1)
            {
                AnySelected = false;
                return;
            }

            IEnumerable<ScheduleModel> serverSchedules = allServerScheduleModels.Where(s =>
                s.ServerId == allSelectedCameras.First().ServerId);
            ScheduleSettingViewModel.PopulateSchedules(serverSchedules.ToList());

            // Distinct download schedule ids of all selected cameras, not just the usable ones.
            List<int> scheduleIdsUsedBySelectedCameras = allSelectedCameras
                .Select(c => c.RecordingStorage.EdgeStorageDownloadScheduleId)
                .Distinct().ToList();

            // Ids that are missing from this server's schedules are dropped here.
            List<ScheduleModel> schedulesUsedBySelectedCameras = serverSchedules
                .Where(s => s.Id.HasValue && scheduleIdsUsedBySelectedCameras.Contains(s.Id.Value)).ToList();

            // The picker decides which schedule, if any, is common to the used set.
            ScheduleSettingViewModel.SelectedSchedule = ScheduleSettingViewModel.GetCommonSchedule(schedulesUsedBySelectedCameras);
        }

        /// <summary>
        /// The first usable camera decides whether the selection counts as unlimited. All other
        /// cameras must agree, otherwise the state is mixed.
        /// </summary>
        private void SetCommonKeepTime(IList<CameraRecordingStorageViewModel> cameraRecordingModels)
        {
            TimeSpan? firstKeepTime = cameraRecordingModels.First().RecordingStorage.KeepTime;
            bool isUnlimited = firstKeepTime == null;

            // Reads as (KeepTime == null) == isUnlimited: each camera must match the first on
            // "unlimited or not".
            if (cameraRecordingModels.All(c => c.RecordingStorage.KeepTime == null == isUnlimited))
            {
                switch (firstKeepTime)
                {
                    case null:
                        IsKeepTimeUnlimited = true;
                        // For an unlimited selection the default is pre-filled, so clearing
                        // "unlimited" starts at 90 days.
                        KeepTime = DefaultKeepTime;
                        break;
                    default:
                    {
                        IsKeepTimeUnlimited = false;
                        bool allEqual = cameraRecordingModels.All(c => c.RecordingStorage.KeepTime == firstKeepTime);
                        // Example: 30 and 30 days give 30. 30 and 60 days leave "unlimited" false
                        // with KeepTime null, which IsSameKeepTime treats as no change.
                        KeepTime = allEqual ? firstKeepTime.Value : null;
                        break;
                    }
                }
            }
            else
            {
                // Some cameras are unlimited and some are not, so both fields show as mixed.
                IsKeepTimeUnlimited = null;
                KeepTime = null;
            }
        }

        /// <summary>
        /// Runs on every SelectedDisk assignment, including the refresh's own. A null disk leaves
        /// the current checkbox state untouched.
        /// </summary>
        private void OnStorageSelectionChanged(StorageModel storageModel)
        {
            if (storageModel == null)
            {
                return;
            }

            // Reset here; the refresh recomputes it afterwards in SetFailoverPartialSupported.
            IsFailOverPartialSupported = false;
            var selectedCamerasStatusOk = GetSelectedCamerasList().Where(c => IsStatusOk(c.Camera)).ToList();

            // A recorder disk switches the checkbox to fallback.
            if (storageModel.IsTelvonexRecorder == true)
            {
                SetFallbackStatus(selectedCamerasStatusOk);
                if (!ShowFirmwareWarning)
                {
                    // When the firmware allows it, fallback is switched on by default for a
                    // recorder disk.
                    IsFailoverRecordingEnabled = true;
                }
            }
            else
            {
                SetFailoverStatus(selectedCamerasStatusOk);
            }
        }

        /// <summary>
        /// Sets up the checkbox for fallback. It shows the common fallback state, locks the
        /// edge-storage editing and shows the recorder warning text.
        /// </summary>
        private void SetFallbackStatus(ICollection<CameraRecordingStorageViewModel> cameraRecordingModels)
        {
            IsFailoverRecordingEnabled = GetCommonRecordingState(cameraRecordingModels,
                c => c.RecordingStorage.IsFallbackRecordingEnabled);
            CanSetFailoverRecording = true;

            // Checks firmware against the chosen disk, or, with no disk chosen, against the
            // recorder disks the cameras already use.
            bool firmwareSufficient = SelectedDisk != null
                ? FallbackFirmware.IsSufficient(SelectedDisk)
                : IsFirmwareSufficientForSelection(cameraRecordingModels);

            ShowFirmwareWarning = !firmwareSufficient;
            if (!firmwareSufficient)
            {
                // With insufficient firmware fallback cannot be enabled, so the checkbox is forced
                // off.
                IsFailoverRecordingEnabled = false;
            }
            // Edge-storage options do not apply to recorder targets.
            CanEditFailoverSettings = false;
            EdgeStorageWarning = Resources.SelectCameraRecordingStorageDialog_TelvonexRecorder_WarningText;
            // The certificate warning is shown when any camera has a whitelisted HTTPS
            // certificate.
            ShowCertificateWarning = cameraRecordingModels.Any(c => c.Camera.HasWhitelistedHttpsCertificate);
        }

        /// <summary>
        /// Sets up the checkbox for failover. It is settable only if a camera has the capability,
        /// and edge options are editable only for cameras with usable edge storage.
        /// </summary>
        private void SetFailoverStatus(ICollection<CameraRecordingStorageViewModel> cameraRecordingModels)
        {
            IsFailoverRecordingEnabled = GetCommonRecordingState(cameraRecordingModels,
                c => c.RecordingStorage.IsFailoverRecordingEnabled);

            // SetFailoverPartialSupported may later force this to true for a mix of disk types.
            CanSetFailoverRecording = cameraRecordingModels.Any(c => c.RecordingStorage.HasFailoverRecordingCapability);
            ShowFirmwareWarning = false;
            // True when at least one camera is not targeting a recorder and its edge storage is OK
            // or full.
            CanEditFailoverSettings = cameraRecordingModels.Any(CanEditFailoverSettingsOnCamera);
            RefreshEdgeStorageWarning(cameraRecordingModels);
            ShowCertificateWarning = false;
        }

        /// <summary>
        /// Reduces one flag across cameras to a three-state checkbox value: true when all are set,
        /// false when none are, null when they are mixed.
        /// </summary>
        private static bool? GetCommonRecordingState(ICollection<CameraRecordingStorageViewModel> cameraRecordingModels,
            Func<CameraRecordingStorageViewModel, bool> selector)
        {
            // A single camera returns its own value directly.
            if (cameraRecordingModels.Count == 1)
            {
                return selector(cameraRecordingModels.First());
            }

            // Example: three cameras with two set give count 2, which is neither 3 nor 0, so the
            // result is null. An empty collection gives 0 == 0 and returns true.
            int count = cameraRecordingModels.Count(selector);
            if (count == cameraRecordingModels.Count)
            {
                return true;
            }

            if (count == 0)
            {
                return false;
            }

            // Mixed flags leave the checkbox indeterminate.
            return null;
        }

        /// <summary>
        /// Firmware counts as sufficient when no camera uses a recorder, or when at least one of
        /// the recorders in use passes the check.
        /// </summary>
        private static bool IsFirmwareSufficientForSelection(ICollection<CameraRecordingStorageViewModel> cameraRecordingModels)
        {
            var telvonexRecorders = cameraRecordingModels
                .Select(c => c.RecordingStorage.Storage)
                .Where(s => s?.IsTelvonexRecorder == true)
                .ToList();

            // No recorder among the current storages means there is nothing to check.
            if (telvonexRecorders.Count == 0)
            {
                return true;
            }

            // One sufficient recorder among several is enough.
            return telvonexRecorders.Any(FallbackFirmware.IsSufficient);
        }

        /// <summary>
        /// Partial support appears only when the usable cameras mix recorder and non-recorder
        /// storages.
        /// </summary>
        private void SetFailoverPartialSupported(ICollection<CameraRecordingStorageViewModel> cameraRecordingModels)
        {
            // Cancel checkbox if all cameras are of the same disk type (all specific disk or all Telvonex Recorder)
            var failoverIsSpecificStorage = cameraRecordingModels.All(c => !c.RecordingStorage.IsStorageTelvonexRecorder);
            // Both checks are true for an empty list, which counts as "not partial".
            var failoverIsStorageTelvonexRecorder = cameraRecordingModels.All(c => c.RecordingStorage.IsStorageTelvonexRecorder);

            // A uniform selection, all on one disk type, cannot be partial.
            if (failoverIsSpecificStorage || failoverIsStorageTelvonexRecorder)
            {
                IsFailOverPartialSupported = false;
                return;
            }

            // Failover is partially supported
            IsFailOverPartialSupported = true;
            // For a mix of disk types the checkbox stays settable even if no camera reported
            // failover capability.
            CanSetFailoverRecording = true;
        }

        /// <summary>
        /// Reduces each camera's download flag to true, false or null (mixed). The value is reset
        /// to null first, so a mixed count keeps null.
        /// </summary>
        private void SetCommonDownloadEdgeStorageRecordingParameters(ICollection<CameraRecordingStorageViewModel> cameraRecordingModels)
        {
            IsDownloadEdgeStorageRecordingEnabled = null;

            // Example: four cameras with one enabled give 1, which is neither 4 nor 0, so the
            // value stays null. An empty list gives true.
            int selected = cameraRecordingModels.Count(camera => camera.RecordingStorage.IsDownloadEdgeStorageRecordingEnabled);

            if (selected == cameraRecordingModels.Count)
            {
                IsDownloadEdgeStorageRecordingEnabled = true;
                return;
            }
            if (selected == 0)
            {
                IsDownloadEdgeStorageRecordingEnabled = false;
            }
        }

        /// <summary>
        /// Same reduction as for the download flag, applied to the playback flag.
        /// </summary>
        private void SetCommonPlaybackEdgeStorageRecordingParameters(ICollection<CameraRecordingStorageViewModel> cameraRecordingModels)
        {
            IsPlaybackEdgeStorageRecordingEnabled = null;

            int selected = cameraRecordingModels.Count(camera => camera.RecordingStorage.IsPlaybackEdgeStorageRecordingEnabled);

            if (selected == cameraRecordingModels.Count)
            {
                IsPlaybackEdgeStorageRecordingEnabled = true;
                return;
            }
            if (selected == 0)
            {
                IsPlaybackEdgeStorageRecordingEnabled = false;
            }
        }
        /// <summary>
        /// Shows the bitrate warning when any selected camera has average bitrate values and its
        /// effective keep time is unlimited. An empty list gives false.
        /// </summary>
        private void SetShowAverageBitrateWarning(List<CameraRecordingStorageViewModel> allSelectedCameras)
        {
            foreach (CameraRecordingStorageViewModel selectedCamera in allSelectedCameras)
            {
                // When "unlimited" is mixed (null), the camera's own stored keep time decides.
                // Example: null state and a camera with no keep time and bitrate values show the
                // warning.
                ShowAverageBitrateWarning = selectedCamera.AverageBitrateValues != null && (IsKeepTimeUnlimited ?? !selectedCamera.RecordingStorage.KeepTime.HasValue);
                if (ShowAverageBitrateWarning)
                {
                    return;
                }
            }
            // Reached only when no camera qualified.
            ShowAverageBitrateWarning = false;
        }

        /// <summary>
        /// A camera counts as updating while it is in a save or while it is marked not ready, for
        /// example after its server disconnected.
        /// </summary>
        private bool IsCameraUpdating(CameraRecordingStorageViewModel camera)
        {
            var cameraId = new CameraId(camera.Camera);
            // CanApply skips such cameras, so a save in progress cannot be applied again.
            return activeUpdates.ContainsKey(cameraId) || !camera.IsReadyForConfiguration;
        }

        /// <summary>
        /// Cancels and removes every active save. Cameras in one save share one token source, so
        /// the same source can be cancelled and disposed more than once here; the resulting
        /// ObjectDisposedException is caught.
        /// </summary>
        private void CancelAllActiveUpdates()
        {
            // Iterates over a snapshot, because entries are removed inside the loop.
            foreach (var kvp in activeUpdates.ToArray())
            {
                try
                {
                    kvp.Value?.Cancel();
                }
                catch (ObjectDisposedException)
                {
                    // Already disposed, safe to ignore
                }
                finally
                {
                    kvp.Value?.Dispose();
                    // Removal happens in finally, so an entry leaves the map even when cancelling
                    // throws.
                    activeUpdates.TryRemove(kvp.Key, out _);
                }
            }
        }

        /// <summary>
        /// Recomputes IsApplyEnabled on the UI thread, because CanApply reads UI-bound collections.
        /// It does nothing while a save holds the suppression flag.
        /// </summary>
        private void UpdateIsApplyEnabledNotification()
        {
            if (suppressApplyEnabledUpdates) return;

            // The dispatch result is discarded; the property change reaches the binding on its
            // own.
            _ = dispatcherService.DispatchOnUIThread(() => IsApplyEnabled = CanApply());
        }

        /// <summary>
        /// Apply sequence: lock the usable selected cameras, work out per-camera flags, build and
        /// validate one update per camera, send them under a progress dialog, reload those cameras,
        /// then unlock and refresh. Cleanup in finally runs for every return and every failure
        /// after the lock.
        /// </summary>
        private async Task UpdateSettingsAsync()
        {
            // The progress indicator and isUpdating are set before any await, so
            // OnCameraListLoaded keeps the indicator visible.
            ShowCameraProgress = true;
            isUpdating = true;

            List<CameraRecordingStorageViewModel> selectedCameras = GetSelectedCamerasList();
            List<CameraRecordingStorageViewModel> selectedCamerasStatusOk = selectedCameras.Where(c => IsStatusOk(c.Camera)).ToList();

            // Nothing usable to save. This returns before the flags below are set, so no cleanup
            // is needed.
            if (selectedCamerasStatusOk.Count == 0)
            {
                Log.Warn("No cameras with OK status to update");
                isUpdating = false;
                ShowCameraProgress = false;
                return;
            }

            // Only usable cameras are reloaded after the save.
            List<CameraId> cameraIdsToUpdate = selectedCamerasStatusOk.Select(c => new CameraId(c.Camera)).ToList();
            isSaving = true;
            // From here on, property changes made during the save do not recompute Apply.
            suppressApplyEnabledUpdates = true;
            // One token source for the whole save, shared by every camera's activeUpdates entry.
            var updateCts = new CancellationTokenSource();
            try
            {
                foreach (CameraRecordingStorageViewModel camera in selectedCamerasStatusOk)
                {
                    var cameraId = new CameraId(camera.Camera);
                    // Registering each camera and marking it not ready makes CanApply skip it and
                    // makes refreshes and camera-update handling stand aside.
                    activeUpdates[cameraId] = updateCts;
                    camera.IsReadyForConfiguration = false;
                }

                // Disables Apply directly, because automatic recomputation is suppressed.
                _ = await dispatcherService.DispatchOnUIThreadAsync(() => IsApplyEnabled = false);

                // Check which cameras need failover enabled before updating
                IEnumerable<CameraRecordingStorageViewModel> camerasToGetFailover =
                    await GetCamerasToEnableFailoverAsync(
                        selectedCameras);

                // Works out which cameras get fallback from the form state and the chosen disk;
                // see GetCamerasToEnableFallbackOn.
                IEnumerable<CameraRecordingStorageViewModel> camerasToGetFallback =
                    GetCamerasToEnableFallbackOn(selectedCameras);

                // Without the SD-card feature, edge download follows the failover result. With it,
                // the download checkbox decides.
                IEnumerable<CameraRecordingStorageViewModel> camerasToGetDownloadEdgeRecordings =
                    developmentFeatures.SdCardStorage
                        ? GetCamerasToEnableDownloadEdgeRecordingsOn(
                            selectedCameras)
                        : camerasToGetFailover;

                // Without the SD-card feature, playback is requested for every selected camera.
                IEnumerable<CameraRecordingStorageViewModel> camerasToGetPlaybackEdgeRecordings = developmentFeatures.SdCardStorage
                    ? GetCamerasToEnablePlaybackEdgeRecordingsOn(selectedCameras)
                    : selectedCameras;

                // CanApply guarantees a single-server selection, so the first camera's server is
                // used for all updates.
                var serverId = selectedCameras.FirstOrDefault()?.ServerId;
                if (serverId == null)
                {
                    await ShowWarningDialogAsync(Resources.RecordingStorageSettings_Failed_Update_General,
                        Resources.CameraStorageViewModel_Camera_recording_storage_settings,
                        UserInteractionTelemetryResources.CouldNotUpdateRecordingFolder);
                    return;
                }

                // Only cameras with an id and OK status become updates. Cameras that are not
                // usable are left out.
                List<UpdatedCameraRecordingStorageDto> cameraRecordingStorageDtos = BuildUpdateDtos(
                    selectedCameras,
                    camerasToGetFailover,
                    camerasToGetFallback,
                    camerasToGetDownloadEdgeRecordings,
                    camerasToGetPlaybackEdgeRecordings);

                // Every update must point at a disk known on this server. If one does not, the
                // save is abandoned before anything is sent.
                if (!ValidateStorageIds(serverId.Value, cameraRecordingStorageDtos))
                {
                    await ShowWarningDialogAsync(Resources.RecordingStorageSettings_Failed_Update_General,
                        Resources.CameraStorageViewModel_Camera_recording_storage_settings);
                    return;
                }

                // External camera updates are held back until this block ends, which covers both
                // the server update and the reload.
                using (Cameras.SuppressExternalUpdates())
                {
                    // The progress dialog runs the server update. The outcome dialogs come from
                    // UpdateCameraRecordingStoragesAsync.
                    _ = await progressService.ShowProgressWithTelemetryAsync(this, async (vm, ct) =>
                        {
                            vm.Title = Resources.RecordingStorageSettings_Updating_Title;
                            vm.Message = Resources.RecordingStorageSettings_Updating_Message;
                            // Exception handling in the progress dialog is switched off;
                            // UpdateCameraRecordingStoragesAsync catches non-fatal server errors
                            // itself.
                            vm.EnableExceptionHandling = false;
                            await UpdateCameraRecordingStoragesAsync(serverId, cameraRecordingStorageDtos, ct);
                            return true;
                        },
                        UserInteractionTelemetryResources.UpdatingStorageSettings);

                    try
                    {
                        // Reloads the saved cameras. If a disconnect or unload disposed the shared
                        // token source meanwhile, the resulting ObjectDisposedException is
                        // ignored.
                        await Cameras.UpdateAsync(cameraIdsToUpdate, ct: updateCts.Token);
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }

                Log.Info("Successfully updated storage settings for {0} cameras", selectedCamerasStatusOk.Count);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Failed saves release the cameras at once. The finally block releases them again
                // on the UI thread.
                Log.Error("Failed to update storage settings: {0}", ex);
                foreach (CameraRecordingStorageViewModel camera in selectedCamerasStatusOk)
                {
                    camera.IsReadyForConfiguration = true;
                }
            }
            finally
            {
                // Cleanup for every path: remove this save's entries, dispose its token source,
                // clear the save flags, mark the cameras ready, and refresh without debounce so
                // the form shows the saved values.
                foreach (CameraRecordingStorageViewModel camera in selectedCamerasStatusOk)
                {
                    var cameraId = new CameraId(camera.Camera);
                    activeUpdates.TryRemove(cameraId, out _);
                }

                // Entries are removed before disposal, so IsCameraUpdating stops seeing this save.
                updateCts?.Dispose();
                isSaving = false; 
                suppressApplyEnabledUpdates = false;

                // Readiness is restored on the UI thread, followed by a command re-query, so Apply
                // can re-enable.
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    foreach (CameraRecordingStorageViewModel camera in selectedCamerasStatusOk)
                    {
                        camera.IsReadyForConfiguration = true;
                    }

                    CommandManager.InvalidateRequerySuggested();
                });

                isUpdating = false;
                // The indicator stays on only if the camera list has not finished loading.
                ShowCameraProgress = !isCameraListLoaded;
                // No debounce here: the save is over and the form should update right away.
                RefreshCommonProperties(debounce: false);
            }
        }

        /// <summary>
        /// Decides which cameras get failover. None get it when a recorder disk is chosen or when
        /// failover cannot be set.
        /// </summary>
        private async Task<IEnumerable<CameraRecordingStorageViewModel>> GetCamerasToEnableFailoverAsync(
            List<CameraRecordingStorageViewModel> selectedCameras)
        {
            // A recorder target uses fallback instead of failover.
            if (SelectedDisk is { IsTelvonexRecorder: true })
            {
                return [];
            }

            // Checking this flag first avoids the edge-storage server query when the checkbox is
            // unavailable.
            if (!CanSetFailoverRecording)
            {
                return [];
            }

            return await GetCamerasToEnableFailoverOnAsync(selectedCameras);
        }

        /// <summary>
        /// Builds one update per usable camera that has an id. It combines the precomputed per-flag
        /// camera sets with the disk, keep time and schedule that the form resolves for that
        /// camera.
        /// </summary>
        private List<UpdatedCameraRecordingStorageDto> BuildUpdateDtos(
            List<CameraRecordingStorageViewModel> selectedCameras,
            IEnumerable<CameraRecordingStorageViewModel> camerasToGetFailover,
            IEnumerable<CameraRecordingStorageViewModel> camerasToGetFallback,
            IEnumerable<CameraRecordingStorageViewModel> camerasToGetDownloadEdgeRecordings,
            IEnumerable<CameraRecordingStorageViewModel> camerasToGetPlaybackEdgeRecordings)
        {
            // Cameras without an id or with a bad status are skipped, so the update list can be
            // shorter than the selection.
            return selectedCameras.Where(c => c.Camera.Id != null && IsStatusOk(c.Camera)).Select(cameraStorage =>
            {
                // Membership is checked by camera id.
                bool enableFailoverRecording = camerasToGetFailover.Any(c => c.Camera.Id == cameraStorage.Camera.Id);
                // Special case: if checkbox is null (indeterminate) and camera is an Telvonex recorder, don't enable failover recording
                if (IsFailoverRecordingEnabled == null && cameraStorage.RecordingStorage.IsStorageTelvonexRecorder)
                {
                    // An indeterminate checkbox never turns failover on for a camera that is on a
                    // recorder.
                    enableFailoverRecording = false;
                }

                // Fallback membership is checked by object reference rather than by id.
                bool enableFallbackRecording =
                    camerasToGetFallback.Any(c => ReferenceEquals(c.Camera, cameraStorage.Camera));

                // An ordinary disk was chosen, so fallback is cleared. With no disk chosen, each
                // camera's current fallback state is kept.
                if (SelectedDisk?.IsTelvonexRecorder == false)
                {
                    enableFallbackRecording = false;
                }

                // Download and playback membership are checked by camera id.
                bool enableDownloadEdgeStorageRecording = camerasToGetDownloadEdgeRecordings.Any(c => c.Camera.Id == cameraStorage.Camera.Id);

                bool enablePlaybackEdgeStorageRecording = camerasToGetPlaybackEdgeRecordings.Any(c => c.Camera.Id == cameraStorage.Camera.Id);

                // The schedule depends on whether download is enabled for this camera; see
                // GetScheduleId.
                int scheduleId = GetScheduleId(cameraStorage, enableDownloadEdgeStorageRecording);

                // The camera's stored version is sent along with the new values.
                return new UpdatedCameraRecordingStorageDto(
                    cameraStorage.Camera.Id.Value,
                    cameraStorage.RecordingStorage.Version,
                    GetStorageId(cameraStorage),
                    GetKeepTime(cameraStorage),
                    enableFailoverRecording,
                    enableFallbackRecording,
                    enableDownloadEdgeStorageRecording,
                    enablePlaybackEdgeStorageRecording,
                    scheduleId);
            })
                .ToList();
        }

        /// <summary>
        /// Every update's storage id must match a disk cached for this server. Without a cache the
        /// check passes.
        /// </summary>
        private bool ValidateStorageIds(ServerId serverId, List<UpdatedCameraRecordingStorageDto> dtos)
        {
            if (storageModels == null) return true;

            // Example: the updates name disks 3 and 7, but the server only has 3, so the check
            // returns false and the save is refused.
            if (dtos.Where(dto => !storageModels.Any(s => s.ServerId == serverId && s.Id == dto.StorageId)).ToList().Any())
            {
                Log.Warn("Attempting to update camera recording storages with invalid storage IDs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Refreshes the form after external camera changes, but only when nothing would be lost or
        /// raced. The checks run in order: save in progress, selected cameras not ready, change
        /// unrelated to the selection, unsaved edits pending.
        /// </summary>
        private void OnCameraUpdated(object sender, CameraUpdatedEventArgs e)
        {
            // The save reloads cameras itself and refreshes in its finally block.
            if (isSaving)
            {
                Log.Trace("OnCameraUpdated: Save in progress, skipping refresh");
                return;
            }

            List<CameraRecordingStorageViewModel> selected = GetSelectedCamerasList();

            // Some selected cameras are being saved or their server is down; refreshing now would
            // blank the form.
            if (selected.Any(c => !c.IsReadyForConfiguration))
            {
                Log.Trace("OnCameraUpdated: Selected cameras not ready, skipping refresh");
                return;
            }

            // An event without camera ids counts as affecting the selection.
            if (e?.CameraIds != null && e.CameraIds.Count > 0)
            {
                HashSet<CameraId> selectedIds = selected.Where(c => c?.Camera != null).Select(c => new CameraId(c.Camera)).ToHashSet();
                HashSet<CameraId> updatedIds = new HashSet<CameraId>(e.CameraIds);
                // Example: selected {A, B}, updated {C}: no overlap, so the refresh is skipped.
                if (!selectedIds.Overlaps(updatedIds))
                {
                    Log.Trace("OnCameraUpdated: Updated cameras don't affect selection, skipping refresh");
                    return;
                }
            }

            // Unlike CanApply, this also counts cameras that are updating and selections that span
            // servers, so pending edits are not overwritten.
            if (HasAnyChanges())
            {
                Log.Trace("OnCameraUpdated: Pending changes exist, skipping refresh");
                return;
            }

            // No debounce, because camera updates are not bursty like selection changes.
            RefreshCommonProperties(debounce: false);
        }

        private void OnSelectedCamerasChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Suppress refresh during save operations
            if (isSaving)
                return;

            // If the ServerIds differ in the cameras, only one Recording disk can be configured for all cameras
            // This has to be updated live when the SelectedCameras changes on the storage configuration view
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShowInfoText)));
            // Selection changes come in bursts from the view, so the debounced refresh is used.
            RefreshCommonProperties();
        }

        /// <summary>
        /// A chosen disk applies to all cameras; otherwise each camera keeps its current disk, or
        /// null when it has none.
        /// </summary>
        private int? GetStorageId(CameraRecordingStorageViewModel cameraStorage)
        {
            return SelectedDisk != null ? SelectedDisk.Id : cameraStorage?.RecordingStorage?.Storage?.Id;
        }

        /// <summary>
        /// With download off, the "Always" schedule is used when the picker has one with an id.
        /// Otherwise the selected schedule is used, or the camera's current schedule when the
        /// selected one has no id.
        /// </summary>
        private int GetScheduleId(CameraRecordingStorageViewModel cameraStorage, bool downloadEdgeStorageRecordingEnabled)
        {
            ScheduleModel? alwaysSchedule = ScheduleSettingViewModel.Schedules.FirstOrDefault(s => s.ScheduleType == ScheduleType.Always);
            if (!downloadEdgeStorageRecordingEnabled && alwaysSchedule?.Id != null)
            {
                return alwaysSchedule.Id ?? -1;
            }
            return ScheduleSettingViewModel.SelectedSchedule.Id ?? cameraStorage.RecordingStorage.EdgeStorageDownloadScheduleId;
        }

        /// <summary>
        /// A device is usable only when it is in service and its network status is none of
        /// unauthorized, not responding, NTP sync failed or local not supported.
        /// </summary>
        private static bool IsStatusOk(CameraModel camera)
        {
            return camera.Device.MaintenanceStatus == MaintenanceStatus.InService &&
               camera.Device.NetworkStatus != NetworkStatus.Unauthorized &&
               camera.Device.NetworkStatus != NetworkStatus.NotResponding &&
               camera.Device.NetworkStatus != NetworkStatus.NtpSyncFailed &&
               camera.Device.NetworkStatus != NetworkStatus.LocalNotSupported;
        }

        /// <summary>
        /// Keep time to save for one camera. Unlimited gives null. Limited gives the form value, or
        /// the camera's own when the form is mixed. Mixed keeps unlimited cameras unlimited and
        /// gives limited ones the form value or their own.
        /// </summary>
        private TimeSpan? GetKeepTime(CameraRecordingStorageViewModel viewModel)
        {
            // Example: mixed state, KeepTime 30 days: a camera at 90 days gets 30, a camera with
            // no limit stays unlimited.
            return IsKeepTimeUnlimited switch
            {
                null => viewModel.RecordingStorage.KeepTime != null ? KeepTime ?? viewModel.RecordingStorage.KeepTime : null,
                true => null,
                false => KeepTime ?? viewModel.RecordingStorage.KeepTime
            };
        }

        /// <summary>
        /// Chooses the cameras that end with fallback enabled, from the chosen disk, the checkbox
        /// and firmware support.
        /// </summary>
        private IEnumerable<CameraRecordingStorageViewModel> GetCamerasToEnableFallbackOn(List<CameraRecordingStorageViewModel> selectedCameras)
        {
            // With no disk chosen, each camera keeps its storage and its current fallback state
            if (SelectedDisk == null)
            {
                // With no disk chosen, each camera keeps its storage and its current fallback
                // state.
                return selectedCameras.Where(cam => cam.RecordingStorage.IsFallbackRecordingEnabled);
            }

            // Fallback is only applicable for Telvonex Recorder disks
            if (SelectedDisk.IsTelvonexRecorder != true)
            {
                // Fallback applies only to recorder disks.
                return [];
            }

            // Fast exit for the "turn off" case
            if (IsFailoverRecordingEnabled == false)
            {
                // Checkbox off. Otherwise null keeps current fallback cameras, and true takes
                // cameras already on a recorder with sufficient firmware, plus cameras not on one
                // that can record to one when the chosen disk's firmware is sufficient.
                return [];
            }

            // Keep the current state if indeterminate, otherwise filter by capability
            return IsFailoverRecordingEnabled == null
                ? selectedCameras.Where(cam => cam.RecordingStorage.IsFallbackRecordingEnabled)
                : selectedCameras.Where(cam => (cam.RecordingStorage.IsStorageTelvonexRecorder
                        && FallbackFirmware.IsSufficient(cam.RecordingStorage.Storage))
                    || (!cam.RecordingStorage.IsStorageTelvonexRecorder
                        && FallbackFirmware.IsSufficient(SelectedDisk)
                        && cam.CanRecordToTelvonexRecorder));
        }

        /// <summary>
        /// Download set: none when off; when mixed, cameras already downloading that can still edit
        /// edge settings; when on, every camera that can edit them.
        /// </summary>
        private IEnumerable<CameraRecordingStorageViewModel> GetCamerasToEnableDownloadEdgeRecordingsOn(List<CameraRecordingStorageViewModel> selectedCameras)
        {
            // Fast exit for the "turn off" case
            if (IsDownloadEdgeStorageRecordingEnabled == false)
            {
                return [];
            }

            // "Can edit" means the camera is not targeting a recorder and its edge storage is OK
            // or full.
            return IsDownloadEdgeStorageRecordingEnabled == null
                ? selectedCameras.Where(cam => cam.RecordingStorage.IsDownloadEdgeStorageRecordingEnabled && CanEditFailoverSettingsOnCamera(cam))
                : selectedCameras.Where(CanEditFailoverSettingsOnCamera);
        }

        /// <summary>
        /// Playback set: none when off; when mixed, cameras already playing back with usable edge
        /// storage; when on, every camera with usable edge storage.
        /// </summary>
        private IEnumerable<CameraRecordingStorageViewModel> GetCamerasToEnablePlaybackEdgeRecordingsOn(List<CameraRecordingStorageViewModel> selectedCameras)
        {
            if (IsPlaybackEdgeStorageRecordingEnabled == false)
            {
                return [];
            }

            // Unlike the download rule, a recorder target does not exclude a camera here.
            return IsPlaybackEdgeStorageRecordingEnabled == null
                ? selectedCameras.Where(c => c.RecordingStorage.IsPlaybackEdgeStorageRecordingEnabled && CameraHasOkEdgeStorageStatus(c))
                : selectedCameras.Where(CameraHasOkEdgeStorageStatus);
        }

        /// <summary>
        /// Failover set: none when off; when mixed, cameras that already have failover; when on,
        /// capable cameras with an id not targeting a recorder, filtered by a live edge-storage
        /// check.
        /// </summary>
        private async Task<IEnumerable<CameraRecordingStorageViewModel>> GetCamerasToEnableFailoverOnAsync(
            List<CameraRecordingStorageViewModel> selectedCameras)
        {
            // No server query is made when failover is off.
            if (IsFailoverRecordingEnabled == false)
            {
                return [];
            }

            // An indeterminate checkbox keeps each camera's current failover state without a
            // server query.
            if (IsFailoverRecordingEnabled == null)
            {
                return selectedCameras.Where(c => c.RecordingStorage.IsFailoverRecordingEnabled);
            }

            // Cameras without an id are excluded here, because the status query needs one.
            IEnumerable<CameraRecordingStorageViewModel> camerasWithFailoverCapability =
                selectedCameras.Where(c => c.Camera.Id != null
                                           && c.RecordingStorage.HasFailoverRecordingCapability
                                           && !HasTelvonexRecorderSelected(c));

            // This may show a warning dialog and drop cameras whose edge storage is not OK.
            return await GetCamerasWithOkEdgeStorageStatusAsync(camerasWithFailoverCapability);
        }

        /// <summary>
        /// Used by OnCameraUpdated to protect unsaved edits.
        /// </summary>
        private bool HasAnyChanges()
        {
            return GetSelectedCamerasList().Any(c => HaveSettingsChanged(c.RecordingStorage));
        }

        /// <summary>
        /// Shows a warning message box over the main window on the UI thread. A telemetry name,
        /// when given, selects the variant that records the dialog.
        /// </summary>
        private async Task ShowWarningDialogAsync(string messageBoxText, string caption, string dialogTelemetryName = null)
        {
            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                if (dialogTelemetryName == null)
                {
                    // Without a telemetry name the plain message box is used.
                    viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, messageBoxText, caption,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, messageBoxText, caption,
                    MessageBoxButton.OK, MessageBoxImage.Warning, dialogTelemetryName);
            });
        }

        /// <summary>
        /// Asks the server for the edge-storage status of the given cameras in one call. If the
        /// call fails it warns and returns no cameras. If some are not OK it warns once and keeps
        /// only the OK ones.
        /// </summary>
        private async Task<IEnumerable<CameraRecordingStorageViewModel>> GetCamerasWithOkEdgeStorageStatusAsync(
            IEnumerable<CameraRecordingStorageViewModel> cameras)
        {
            // Callers pass only cameras with an id. The server id is converted to a Guid for the
            // request.
            IReadOnlyList<IdDto> parameters = cameras.Select(c => new IdDto((Guid)c.ServerId, c.Camera.Id.Value)).ToArray();

            IReadOnlyList<EdgeStorageResultDto> edgeStorageResults;
            try
            {
                edgeStorageResults =
                    await cameraRecordingStorageService.GetEdgeStorageResultsAsync(parameters, CancellationToken.None);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to check local storage statuses for cameras: {ex}");
                await ShowWarningDialogAsync(Resources.SelectCameraRecordingStorageDialog_FailoverCheckFailed,
                    Resources.CameraStorageViewModel_Failover_Capabilities,
                    UserInteractionTelemetryResources.FailoverCheckFailed);
                return [];
            }

            // Here only an exact OK counts; a full storage is dropped, unlike in
            // CameraHasOkEdgeStorageStatus.
            if (edgeStorageResults.Any(x => x.Status != EdgeStorageStatus.Ok))
            {
                await ShowSuitableWarningDialogAsync(edgeStorageResults);

                // Example: results for cameras 4 (OK) and 9 (disconnected) keep only camera 4.
                List<int> camerasWithOkEdgeStorageStatus = edgeStorageResults
                    .Where(r => r.Status == EdgeStorageStatus.Ok).Select(r => r.CameraId).ToList();

                return cameras.Where(c => c.Camera.Id != null && camerasWithOkEdgeStorageStatus.Contains(c.Camera.Id.Value));
            }

            return cameras;
        }

        /// <summary>
        /// Shows one dialog, for the first result that is not OK. Statuses without a case here show
        /// no dialog.
        /// </summary>
        private async Task ShowSuitableWarningDialogAsync(IReadOnlyList<EdgeStorageResultDto> edgeStorageResults)
        {
            // A single dialog is shown even when several cameras fail.
            EdgeStorageResultDto resultDto = edgeStorageResults.FirstOrDefault(x => x.Status != EdgeStorageStatus.Ok);
            if (resultDto == null)
                return;
            switch (resultDto.Status)
            {
                case EdgeStorageStatus.Ok:
                    return;
                case EdgeStorageStatus.StorageFull:
                    await ShowWarningDialogAsync(
                        Regex.Unescape(Resources.SelectCameraRecordingStorageDialog_LocalStorageFull),
                        Resources.SelectCameraRecordingStorageDialog_LocalStorageFull_Title, UserInteractionTelemetryResources.StorageFull);
                    break;
                case EdgeStorageStatus.LockedByAnotherProcess:
                    await ShowWarningDialogAsync(
                        Regex.Unescape(Resources.SelectCameraRecordingStorageDialog_LocalStorageLocked),
                        Resources.SelectCameraRecordingStorageDialog_LocalStorageLocked_Title, UserInteractionTelemetryResources.StorageLocked);
                    break;
                case EdgeStorageStatus.Disconnected:
                    await ShowWarningDialogAsync(
                        Regex.Unescape(Resources.SelectCameraRecordingStorageDialog_LocalStorageDisconnected),
                        Resources.SelectCameraRecordingStorageDialog_LocalStorageDisconnected_Title, UserInteractionTelemetryResources.StorageDisconnected);
                    break;
                case EdgeStorageStatus.NotFound:
                    await ShowWarningDialogAsync(
                        Regex.Unescape(Resources.SelectCameraRecordingStorageDialog_MissingLocalStorage),
                        Resources.SelectCameraRecordingStorageDialog_MissingLocalStorage_Title, UserInteractionTelemetryResources.StorageMissing);
                    break;
                case EdgeStorageStatus.NoContactWithCamera:
                    await ShowWarningDialogAsync(
                        Regex.Unescape(Resources.SelectCameraRecordingStorageDialog_NoContact),
                        Resources.SelectCameraRecordingStorageDialog_NoContact_Title, UserInteractionTelemetryResources.LostConnectionToCamera);
                    break;
            }
        }

        /// <summary>
        /// Sends the batch update and reports the outcome in a dialog. Non-fatal exceptions are
        /// logged here and are not rethrown, so UpdateSettingsAsync goes on to reload the cameras.
        /// </summary>
        private async Task UpdateCameraRecordingStoragesAsync(
            ServerId? serverId,
            List<UpdatedCameraRecordingStorageDto> cameraRecordingStorageDtos,
            CancellationToken ct)
        {
            UpdateCameraRecordingStorageResultDto result = null;

            try
            {
                // The caller has already checked the server id, so Value is read directly.
                result = await cameraRecordingStorageService.UpdateCameraRecordingStoragesAsync(serverId.Value,
                    cameraRecordingStorageDtos, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to update recording location: {ex}");
            }

            // A missing result, which includes a failed call, shows the capacity message, as does
            // an explicit capacity result.
            if (result == null || result.AddCameraResultDto == AddCameraResultDto.StorageMaxCapacityReached)
            {
                await ShowWarningDialogAsync(Resources.RecordingStorageSettings_Failed_Update_Max_Capacity,
                    Resources.CameraStorageViewModel_Camera_recording_storage_settings);
            }
            else if (result.AddCameraResultDto == AddCameraResultDto.Error ||
                     result.AddCameraResultDto != AddCameraResultDto.Success)
            {
                await ShowWarningDialogAsync(Resources.RecordingStorageSettings_Failed_Update_General,
                    Resources.CameraStorageViewModel_Camera_recording_storage_settings);
            }
        }

        /// <summary>
        /// A full edge storage still counts as usable for editing edge settings.
        /// </summary>
        private bool CameraHasOkEdgeStorageStatus(CameraRecordingStorageViewModel model)
        {
            return model.EdgeStorageStatus == EdgeStorageStatus.Ok || model.EdgeStorageStatus == EdgeStorageStatus.StorageFull;
        }

        /// <summary>
        /// True when the camera will target a recorder: either a recorder disk is chosen, or no
        /// disk is chosen and the camera is already on a recorder.
        /// </summary>
        private bool HasTelvonexRecorderSelected(CameraRecordingStorageViewModel model)
        {
            // && binds tighter than ||, so the first two conditions group together.
            return SelectedDisk == null && model.RecordingStorage.IsStorageTelvonexRecorder
                || SelectedDisk is { IsTelvonexRecorder: true };
        }

        /// <summary>
        /// Edge-storage settings can be edited only for cameras not targeting a recorder and with
        /// usable edge storage.
        /// </summary>
        private bool CanEditFailoverSettingsOnCamera(CameraRecordingStorageViewModel model)
        {
            return !HasTelvonexRecorderSelected(model) && CameraHasOkEdgeStorageStatus(model);
        }

        /// <summary>
        /// Picks the warning shown under the failover options. It stays empty unless no camera has
        /// usable edge storage, or every camera targets a recorder.
        /// </summary>
        private void RefreshEdgeStorageWarning(ICollection<CameraRecordingStorageViewModel> models)
        {
            EdgeStorageWarning = string.Empty;

            // An empty selection shows no warning.
            if (models.Count == 0)
                return;

            // No camera has usable edge storage; the first camera's status picks the message.
            if (!models.Any(CameraHasOkEdgeStorageStatus))
            {
                EdgeStorageWarning = GetSuitableWarningMessage(models.First().EdgeStorageStatus);
                return;
            }

            // Every camera targets a recorder, so the recorder warning is shown.
            if (models.All(HasTelvonexRecorderSelected))
            {
                EdgeStorageWarning = Resources.SelectCameraRecordingStorageDialog_TelvonexRecorder_WarningText;
                return;
            }

            // Also shows the recorder warning when each camera either targets a recorder or has
            // unusable edge storage.
            if (models.All(m => HasTelvonexRecorderSelected(m) || !CameraHasOkEdgeStorageStatus(m)))
            {
                EdgeStorageWarning = Resources.SelectCameraRecordingStorageDialog_TelvonexRecorder_WarningText;
                return;
            }
        }

        /// <summary>
        /// Maps an edge-storage status to warning text. OK and full give empty text, as does any
        /// status not listed here.
        /// </summary>
        private string GetSuitableWarningMessage(EdgeStorageStatus status)
        {
            switch (status)
            {
                case EdgeStorageStatus.Ok:
                case EdgeStorageStatus.StorageFull:
                    return string.Empty;
                case EdgeStorageStatus.LockedByAnotherProcess:
                    return Resources.SelectCameraRecordingStorageDialog_LocalStorageLocked;
                // Unresponsive shares the disconnected message.
                case EdgeStorageStatus.Unresponsive:
                case EdgeStorageStatus.Disconnected:
                    return Resources.SelectCameraRecordingStorageDialog_LocalStorageDisconnected;
                case EdgeStorageStatus.NotFound:
                    return Resources.SelectCameraRecordingStorageDialog_MissingLocalStorage;
                case EdgeStorageStatus.NoContactWithCamera:
                    return Resources.SelectCameraRecordingStorageDialog_NoContact;
                case EdgeStorageStatus.UnknownFailure:
                    return Resources.SelectCameraRecordingStorageDialog_LocalStorageFailed;
                default:
                    return string.Empty;
            }
        }
    }
}
