/*
 * Drives the recording-method configuration page. It keeps the camera list and the user's camera
 * selection, derives shared state from the selected cameras, hands that state to four child
 * settings view models (motion, continuous, manual and object detection), and writes the edited
 * rules back to the server. OnLoaded creates refreshCts and attaches all event handlers, and
 * OnUnloaded detaches them and sets refreshCts to null, which every later handler and fetch reads
 * as "page unloaded". Selection changes start a debounced background refresh
 * (RefreshCommonProperties, then SetCommonPropertiesAsync) whose results are applied in one block
 * on the UI thread. Saving builds rules from the child view models, records the cameras in
 * activeUpdates while the server calls run, then reloads those cameras and refreshes again.
 */
namespace Client.Configuration.Rules;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Telemetering;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.Record;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.Controls.RecordingSettings;
using Client.Configuration.Rules.Controls.RecordingSettings.ContinuousRecordingSettings;
using Client.Configuration.Rules.Controls.RecordingSettings.ManualRecordingSettings;
using Client.Configuration.Rules.Controls.RecordingSettings.MotionRecordingSettings;
using Client.Configuration.Rules.Controls.RecordingSettings.ObjectDetectionRecordSettings;
using Client.Configuration.Rules.RuleHandling;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Schedules;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using Newtonsoft.Json;

/// <summary>
/// ViewModel for configuring recording methods.
/// </summary>
internal class RecordingMethodViewModel : RecordingConfigurationItemBase
{
    private readonly IScheduleService scheduleService;
    private readonly IServerInformationService serverInformationService;
    private readonly IRuleService ruleService;
    private readonly IViewService viewService;
    private readonly IProgressService progressService;
    private readonly IDispatcherService dispatcherService;
    private readonly IAverageBitrateFacade averageBitrateFacade;
    private readonly IConfigurationFilterService configurationFilterService;
    /// <summary>
    /// Keys are the cameras a save is currently writing. Every camera in one SaveAllSettingsAsync
    /// call maps to the same CancellationTokenSource, so cancelling the entry of any one camera
    /// cancels the token of that whole save. Presence of a key is all IsCameraUpdating checks, and
    /// UpdatingCameraCount is simply the key count.
    /// </summary>
    private readonly ConcurrentDictionary<CameraId, CancellationTokenSource> activeUpdates = new();
    private readonly IManualRecorderService manualRecorderService;

    /// <summary>
    /// Cache of the schedules of every server, replaced as a whole by GetAllSchedulesAsync.
    /// Consumers filter it by ServerId down to the servers of the cameras being configured. It is
    /// also read from the background refresh task.
    /// </summary>
    private IReadOnlyList<ScheduleModel> schedules;
    /// <summary>
    /// Null before OnLoaded and after OnUnloaded; in between it is replaced by every
    /// RefreshCommonProperties call. All reads and writes go through refreshCtsLock, because
    /// background tasks, server events and the UI thread all touch it.
    /// </summary>
    private CancellationTokenSource? refreshCts;
    private readonly object refreshCtsLock = new object();
    
    /// <summary>
    /// Last IsApplyEnabled value for which a change notification was raised. It starts as null, so
    /// the first UpdateIsApplyEnabledNotification call always raises the notification whatever the
    /// computed value is.
    /// </summary>
    private bool? cachedIsApplyEnabled;

    /// <summary>
    /// Each child settings view model and the camera collection are created through factory
    /// delegates, one instance per page view model. The camera collection gets its filters before
    /// anything subscribes to it.
    /// </summary>
    public RecordingMethodViewModel(
        Func<CameraRecordConcurrentObservableCollection> provider,
        Func<MotionRecordingSettingsViewModel> motionSettingsProvider,
        Func<ContinuousRecordingSettingsViewModel> continuousSettingsProvider,
        Func<ManualRecordingSettingsViewModel> manualSettingsProvider,
        Func<ObjectDetectionRecordingSettingsViewModel> objectDetectionSettingsProvider,
        IScheduleService scheduleService,
        IServerInformationService serverInformationService,
        IRuleService ruleService,
        IProgressService progressService,
        IDispatcherService dispatcherService,
        IAverageBitrateFacade averageBitrateFacade,
        IConfigurationFilterService configurationFilterService,
        IManualRecorderService manualRecorderService,
        IViewService viewService)
        : base(viewService)
    {
        this.scheduleService = scheduleService;
        this.serverInformationService = serverInformationService;
        this.ruleService = ruleService;
        this.viewService = viewService;
        this.progressService = progressService;
        this.dispatcherService = dispatcherService;
        this.averageBitrateFacade = averageBitrateFacade;
        this.configurationFilterService = configurationFilterService;
        this.manualRecorderService = manualRecorderService;

        SelectedCameras = [];
        Cameras = provider();
        // Permission checks are delegated to HasAccess from the base class.
        Cameras.CheckPermissions = HasAccess;
        // Door stations and intercom status devices are filtered out of the camera list. With the
        // null-conditional operators, a null camera or device gives a null ProductType, which
        // compares unequal to both values and so passes the filter.
        Cameras.CheckCamera = c => c?.Device?.ProductType != ProductType.DoorStation && c?.Device?.ProductType != ProductType.IntercomStatus;
        schedules = new List<ScheduleModel>();

        // The same predicate drives HasUnsavedChanges, so changing CanExecuteSaveAll also changes
        // what counts as unsaved.
        ApplyCommand = new AsyncCommand(SaveAllSettingsAsync, CanExecuteSaveAll);
        MotionSettingsViewModel = motionSettingsProvider();
        ContinuousSettingsViewModel = continuousSettingsProvider();
        ManualSettingsViewModel = manualSettingsProvider();
        ObjectDetectionSettingsViewModel = objectDetectionSettingsProvider();
    }

    #region Properties & Overrides
    /// <summary>
    /// Pending edits count as unsaved only while Apply could run. If every selected configurable
    /// camera is being saved, or the configuration is disabled, this returns false even when a
    /// child reports changes.
    /// </summary>
    public override bool HasUnsavedChanges => this.ApplyCommand?.CanExecute(null) ?? false;
    public override string HelpTopic => "recording-method";
    public override string AutomationId => "recording_method_config_item";
    public override string TelemetryName => UserInteractionTelemetryResources.RecordingMethod;
    public override string Title => Resources.Configuration_Title_RecordingMethod;
    public override string ToolTip => Resources.Configuration_RecordingMethod_Infotext;
    public override ConfigureItemId NavigationId { get; } = ConfigureItemId.RecordingMethod;
    
    /// <summary>
    /// Items are expected to be CameraRecordModel instances. GetSelectedRecordingSettingModels
    /// casts them and falls back to an empty list if any cast throws.
    /// </summary>
    public ObservableCollection<object> SelectedCameras { get => Get<ObservableCollection<object>>(); set => Set(value); }
    public CameraRecordConcurrentObservableCollection Cameras { get => Get<CameraRecordConcurrentObservableCollection>(); private set => Set(value); }
    public bool IsConfigurationEnabled { get => Get<bool>(); set => Set(value); }
    public bool IsMultiConfiguration { get => Get<bool>(); set => Set(value); }
    public bool IsOnlyUsingObjectDetectionOnAnyCamera { get => Get<bool>(); set => Set(value); }
    public bool IsAnyUsingTelvonexRecorder { get => Get<bool>(); set => Set(value); }
    public bool IsAnyVmdMultiConfigurationEnabled { get => Get<bool>(); set => Set(value); }

    /// <summary>
    /// The text is mirrored into configurationFilterService. OnLoaded copies the service value in,
    /// and OnUnloaded writes the local value back out.
    /// </summary>
    public string FilterText
    {
        get => Get<string>();
        set
        {
            // Set runs first, so the service receives the value that the property already holds.
            Set(value);
            this.configurationFilterService.FilterText = value;
        }
    }

    public bool HasChanged { get => Get<bool>(); set => Set(value); }

    public MotionRecordingSettingsViewModel MotionSettingsViewModel { get; }
    public ContinuousRecordingSettingsViewModel ContinuousSettingsViewModel { get; }
    public ManualRecordingSettingsViewModel ManualSettingsViewModel { get; }
    public ObjectDetectionRecordingSettingsViewModel ObjectDetectionSettingsViewModel { get; }

    /// <summary>
    /// ShowProgressRing is computed and has no storage of its own, so both of its inputs raise its
    /// change notification by hand.
    /// </summary>
    public bool IsAnySelectedCameraUpdating
    {
        get => Get<bool>();
        set
        {
            Set(value);
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShowProgressRing)));
        }
    }

    public bool IsCamerasInitialLoading
    {
        get => Get<bool>();
        private set
        {
            Set(value);
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShowProgressRing)));
        }
    }

    /// <summary>
    /// True while a save of any selected camera is in progress or the camera list has not finished
    /// its first load (OnCamerasLoaded clears that flag).
    /// </summary>
    public bool ShowProgressRing => IsAnySelectedCameraUpdating || IsCamerasInitialLoading;

    /// <summary>
    /// Gets the number of cameras currently being updated on the server.
    /// </summary>
    public int UpdatingCameraCount => this.activeUpdates.Count;

    /// <summary>
    /// Uses the same rule as CanExecuteSaveAll. Example: three cameras selected, one not
    /// configurable, and of the two configurable ones one is being saved; the other camera is idle,
    /// so the result is true. With an empty selection Any returns false, which matches the explicit
    /// empty check there.
    /// </summary>
    public bool IsApplyEnabled
    {
        get
        {
            // The cheap flag checks run before the selection is read, because reading the
            // selection dispatches to the UI thread.
            if (!this.ValidateSettings() || !this.HasChanges() || !this.IsConfigurationEnabled)
            {
                return false;
            }

            var configurableCameras = this.GetSelectedRecordingSettingModels()
                .Where(this.IsConfigurable)
                .ToList();

            return configurableCameras
                .Any(c => !this.IsCameraUpdating(c));
        }
    }
    #endregion

    #region IModuleViewModel Implementation
    /// <summary>
    /// The page filter matches its text against these values. A missing child view model
    /// contributes a null entry.
    /// </summary>
    public override object[] GetFilterableObjects()
    {
        return
        [
            Title,
            ToolTip,
            Group,
            this.MotionSettingsViewModel?.RecordingMethodTitleEnableViewModel.Title,
            this.ContinuousSettingsViewModel?.RecordingMethodTitleEnableViewModel.Title,
            this.ManualSettingsViewModel?.RecordingMethodTitleEnableViewModel.Title,
            Resources.ClientCustomizeViewModel_Notifications,
            Resources.PageFilter_Alarm,
            Resources.PageFilter_Mobile,
            Resources.RecordingSettingsControl_RaiseAlarm
        ];
    }

    /// <summary>
    /// refreshCts is created under the lock before any handler is attached, so handlers that check
    /// it for null see a live source from the first event onward.
    /// </summary>
    public override void OnLoaded()
    {
        CancellationToken ct;
        lock (this.refreshCtsLock)
        {
            this.refreshCts = new CancellationTokenSource();
            ct = this.refreshCts.Token;
        }

        // These flags are placeholders until the first refresh recomputes them from the selection.
        this.IsConfigurationEnabled = true;
        this.IsMultiConfiguration = false;
        this.IsOnlyUsingObjectDetectionOnAnyCamera = false;
        // Computed over the whole camera list, not the selection, because two entries of one
        // device may count even when only one is selected.
        this.IsAnyVmdMultiConfigurationEnabled = this.GetAnyVmdMultiConfigurationEnabled();
        // Handlers are attached before Cameras.Subscribe is called, so Loaded and CameraUpdated
        // events raised from then on are handled.
        this.Cameras.Loaded += this.OnCamerasLoaded;
        this.Cameras.CameraUpdated += this.OnCameraUpdated;
        this.SelectedCameras.CollectionChanged += this.OnCollectionChanged;
        this.serverInformationService.ServerAdded += this.OnServerAdded;
        this.serverInformationService.ServerConnectionStateChanged += this.OnServerConnectionStateChanged;

        this.MotionSettingsViewModel.PropertyChanged += this.RecordingMethodOnPropertyChanged;
        this.ContinuousSettingsViewModel.PropertyChanged += this.RecordingMethodOnPropertyChanged;
        this.ManualSettingsViewModel.PropertyChanged += this.RecordingMethodOnPropertyChanged;
        this.ObjectDetectionSettingsViewModel.PropertyChanged += this.RecordingMethodOnPropertyChanged;
        this.MotionSettingsViewModel.RuleStateViewModel.PropertyChanged += this.OnRuleStatePropertyChanged;
        this.ContinuousSettingsViewModel.RuleStateViewModel.PropertyChanged += this.OnRuleStatePropertyChanged;
        this.ManualSettingsViewModel.RuleStateViewModel.PropertyChanged += this.OnRuleStatePropertyChanged;
        this.ObjectDetectionSettingsViewModel.RuleStateViewModel.PropertyChanged += this.OnRuleStatePropertyChanged;

        this.Cameras.Subscribe();
        this.MotionSettingsViewModel.SchedulesUpdated += this.OnSchedulesUpdated;
        this.ContinuousSettingsViewModel.SchedulesUpdated += this.OnSchedulesUpdated;
        if (this.ObjectDetectionSettingsViewModel != null)
        {
            this.ObjectDetectionSettingsViewModel.ScheduleSettingViewModel.SchedulesUpdated += this.OnSchedulesUpdated;
        }

        this.ContinuousSettingsViewModel.SelectedProfileUpdated += this.OnAverageBitrateParametersUpdated;
        this.ContinuousSettingsViewModel.AverageBitrateUpdated += this.OnAverageBitrateParametersUpdated;

        // Not awaited. Passing true makes the child schedule lists receive the selected cameras
        // and the method type, which only this initial load does.
        this.UpdateScheduleListsAsync(true, ct).CrashOnFaulted();

        // Assigning the property also writes the value back to the service, which is harmless
        // since it is the same value.
        this.FilterText = this.configurationFilterService.FilterText;
    }

    /// <summary>
    /// Detaches exactly the handlers that OnLoaded attached, so a later OnLoaded does not attach
    /// them twice.
    /// </summary>
    public override void OnUnloaded()
    {
        base.OnUnloaded();
        // Detached before SelectedCameras.Clear below, so clearing the selection does not start a
        // refresh.
        this.SelectedCameras.CollectionChanged -= this.OnCollectionChanged;
        this.Cameras.CameraUpdated -= this.OnCameraUpdated;
        this.Cameras.Loaded -= this.OnCamerasLoaded;
        this.serverInformationService.ServerAdded -= this.OnServerAdded;
        this.serverInformationService.ServerConnectionStateChanged -= this.OnServerConnectionStateChanged;
        this.MotionSettingsViewModel.SchedulesUpdated -= this.OnSchedulesUpdated;
        this.ContinuousSettingsViewModel.SchedulesUpdated -= this.OnSchedulesUpdated;
        if (this.ObjectDetectionSettingsViewModel != null)
        {
            this.ObjectDetectionSettingsViewModel.ScheduleSettingViewModel.SchedulesUpdated -= this.OnSchedulesUpdated;
        }

        this.ContinuousSettingsViewModel.SelectedProfileUpdated -= this.OnAverageBitrateParametersUpdated;
        this.ContinuousSettingsViewModel.AverageBitrateUpdated -= this.OnAverageBitrateParametersUpdated;
        this.MotionSettingsViewModel.PropertyChanged -= this.RecordingMethodOnPropertyChanged;
        this.ContinuousSettingsViewModel.PropertyChanged -= this.RecordingMethodOnPropertyChanged;
        this.ManualSettingsViewModel.PropertyChanged -= this.RecordingMethodOnPropertyChanged;
        this.ObjectDetectionSettingsViewModel.PropertyChanged -= this.RecordingMethodOnPropertyChanged;
        this.MotionSettingsViewModel.RuleStateViewModel.PropertyChanged -= this.OnRuleStatePropertyChanged;
        this.ContinuousSettingsViewModel.RuleStateViewModel.PropertyChanged -= this.OnRuleStatePropertyChanged;
        this.ManualSettingsViewModel.RuleStateViewModel.PropertyChanged -= this.OnRuleStatePropertyChanged;
        this.ObjectDetectionSettingsViewModel.RuleStateViewModel.PropertyChanged -= this.OnRuleStatePropertyChanged;

        // Setting the source to null under the lock is the unload signal. GetAllSchedulesAsync,
        // OnServerAdded, OnSchedulesUpdated and RefreshCommonProperties all check it and do
        // nothing once it is null.
        lock (this.refreshCtsLock)
        {
            this.refreshCts?.Cancel();
            this.refreshCts?.Dispose();
            this.refreshCts = null;
        }

        // Cancels any save still in progress, so its remaining work observes a cancelled token.
        this.CancelAllActiveUpdates();

        this.Cameras.Unsubscribe();
        // Both lists are emptied so that the next OnLoaded starts from a fresh load and an empty
        // selection.
        this.Cameras.Clear();
        this.SelectedCameras.Clear();

        this.configurationFilterService.FilterText = this.FilterText;
    }

    /// <summary>
    /// Shared by all four child view models. Each name comparison therefore matches the same
    /// property on any child: nameof gives "HasChanged" and "SelectedProfile" no matter which
    /// object it is written against. Every change, whatever the property, also recomputes Apply
    /// availability and the object detection warning and asks WPF to re-query its commands.
    /// </summary>
    private void RecordingMethodOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(this.HasChanged))
        {
            // The local flag is the OR of all four children, not the value of the child that
            // raised the event.
            this.HasChanged = this.HasChanges();
        }

        if (e.PropertyName == nameof(this.ContinuousSettingsViewModel.SelectedProfile))
        {
            this.UpdateProfileReuseIcons();
        }

        this.UpdateIsApplyEnabledNotification();
        this.UpdateObjectDetectionWarning();
        CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// nameof gives "IsRuleEnabled", so enabling or disabling a rule on any of the four children
    /// updates the reuse icons.
    /// </summary>
    private void OnRuleStatePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(this.MotionSettingsViewModel.RuleStateViewModel.IsRuleEnabled))
        {
            this.UpdateProfileReuseIcons();
        }
    }

    /// <summary>
    /// Each selection change starts a debounced refresh, so a burst of changes collapses into one
    /// recomputation.
    /// </summary>
    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        this.RefreshCommonProperties();
    }

    /// <summary>
    /// Only refreshes the schedules cache; it does not push the new lists to the child view models.
    /// The token comes from the current refreshCts, so a refresh that starts meanwhile cancels it.
    /// </summary>
    private void OnServerAdded(object? sender, ServersChangedEventArgs e)
    {
        CancellationToken ct;
        lock (this.refreshCtsLock)
        {
            if (this.refreshCts is null)
            {
                return;
            }

            ct = this.refreshCts.Token;
        }

        this.GetAllSchedulesAsync(ct).CrashOnFaulted();
    }

    /// <summary>
    /// The warning is computed only from selected cameras that are ready for configuration, so
    /// cameras that are mid-save or disconnected do not affect it.
    /// </summary>
    private void OnAverageBitrateParametersUpdated(object? sender, EventArgs e)
    {
        var validAverageBitrateRecordingCameras = this.GetSelectedRecordingSettingModels()
            .Where(camera => camera.IsReadyForConfiguration)
            .ToList();
        this.ContinuousSettingsViewModel.SetAverageBitrateWarning(validAverageBitrateRecordingCameras);
    }

    /// <summary>
    /// A child reported a schedule change, so the cache is fetched again and the lists are pushed
    /// without re-selecting each camera's current setting.
    /// </summary>
    private void OnSchedulesUpdated(object? sender, EventArgs e)
    {
        CancellationToken ct;
        lock (this.refreshCtsLock)
        {
            if (this.refreshCts is null)
            {
                return;
            }

            ct = this.refreshCts.Token;
        }

        this.UpdateScheduleListsAsync(ct: ct).CrashOnFaulted();
    }

    /// <summary>
    /// Fetches all schedules, then keeps those of the servers of the cameras in play. Example: A on
    /// server 1 is configurable and B on server 2 is not, so only server 1 schedules are shown. If
    /// no selected camera is configurable, every selected camera's server is used instead.
    /// </summary>
    private async Task UpdateScheduleListsAsync(bool selectCurrentSetting = false, CancellationToken ct = default)
    {
        await this.GetAllSchedulesAsync(ct);

        var selectedCameras = this.GetSelectedRecordingSettingModels();
        var configurableCameras = selectedCameras
            .Where(this.IsConfigurable)
            .ToList();
        var camerasForScheduleList = configurableCameras.Count > 0
            ? configurableCameras
            : selectedCameras;

        var serverIds = camerasForScheduleList
            .Select(c => c.ServerId)
            .Distinct()
            .ToList();
        var serverSchedules = this.schedules
            .Where(s => serverIds.Contains(s.ServerId))
            .ToList();

        // The overload with cameras and a method type is used only when selectCurrentSetting is
        // true, which only the call from OnLoaded passes.
        if (selectCurrentSetting)
        {
            this.MotionSettingsViewModel.ScheduleSettingViewModel.UpdateScheduleList(serverSchedules, camerasForScheduleList, RecordingMethodType.Motion);
            this.ContinuousSettingsViewModel.ScheduleSettingViewModel.UpdateScheduleList(serverSchedules, camerasForScheduleList, RecordingMethodType.Continuous);
            this.ObjectDetectionSettingsViewModel?.ScheduleSettingViewModel.UpdateScheduleList(serverSchedules, camerasForScheduleList, RecordingMethodType.ObjectDetection);
            return;
        }

        this.MotionSettingsViewModel.ScheduleSettingViewModel.UpdateScheduleList(serverSchedules);
        this.ContinuousSettingsViewModel.ScheduleSettingViewModel.UpdateScheduleList(serverSchedules);
        this.ObjectDetectionSettingsViewModel?.ScheduleSettingViewModel.UpdateScheduleList(serverSchedules);
    }

    /// <summary>
    /// The fetch itself does not take the token. After it returns, the previous schedules are kept
    /// only when the page has been unloaded. The loading flags are cleared in every case.
    /// </summary>
    private async Task GetAllSchedulesAsync(CancellationToken ct = default)
    {
        // The flags are raised before the await, so the motion and continuous schedule pickers
        // show loading for as long as the fetch runs.
        this.MotionSettingsViewModel.ScheduleSettingViewModel.IsScheduleLoading = true;
        this.ContinuousSettingsViewModel.ScheduleSettingViewModel.IsScheduleLoading = true;
        try
        {
            var fetchedSchedules = await this.scheduleService.GetAllSchedulesAsync();
            // The check runs under the same lock OnUnloaded uses to null the source, so a fetch
            // that finishes after unload does not overwrite the cache.
            lock (this.refreshCtsLock)
            {
                if (this.refreshCts is null)
                {
                    return;
                }
            }

            // ToList copies the result into a new list, so later filtering does not enumerate the
            // service's sequence again.
            this.schedules = fetchedSchedules.ToList();
        }
        finally
        {
            this.MotionSettingsViewModel.ScheduleSettingViewModel.IsScheduleLoading = false;
            this.ContinuousSettingsViewModel.ScheduleSettingViewModel.IsScheduleLoading = false;
            if (this.ObjectDetectionSettingsViewModel != null)
            {
                this.ObjectDetectionSettingsViewModel.ScheduleSettingViewModel.IsScheduleLoading = false;
            }
        }
    }

    /// <summary>
    /// Requires the camera to be ready, to have recording information that allows configuration,
    /// not to be in an upgrade maintenance state, and not to be a door station or intercom status
    /// device. The &amp;&amp; chain stops before RecordingInformation.IsConfigurable when the
    /// information is null.
    /// </summary>
    private bool IsConfigurable(CameraRecordModel viewModel)
    {
        return viewModel.IsReadyForConfiguration
               && viewModel.RecordingInformation != null
               && viewModel.Camera.Device.MaintenanceStatus != MaintenanceStatus.Upgrade
               && viewModel.RecordingInformation.IsConfigurable
               && viewModel.Camera.Device.ProductType != ProductType.DoorStation
               && viewModel.Camera.Device.ProductType != ProductType.IntercomStatus;
    }

    private bool IsCameraUpdating(CameraRecordModel camera)
    {
        // A new CameraId is built for each lookup, so the check relies on two CameraId values
        // built from the same camera being equal as dictionary keys.
        var cameraId = new CameraId(camera.Camera);
        return this.activeUpdates.ContainsKey(cameraId);
    }

    /// <summary>
    /// Cancels all active camera updates.
    /// </summary>
    private void CancelAllActiveUpdates()
    {
        // Iterates over a snapshot, so the TryRemove calls inside the loop do not change the
        // sequence being enumerated. Several keys often share one source: the first pass cancels
        // it, and a later Cancel on the already disposed source throws ObjectDisposedException,
        // which is caught. The continue still runs the finally block, so every entry is disposed
        // and removed.
        foreach (var kvp in this.activeUpdates.ToArray())
        {
            try
            {
                kvp.Value?.Cancel();
            }
            catch (ObjectDisposedException)
            {
                continue;
            }
            finally
            {
                kvp.Value?.Dispose();
                this.activeUpdates.TryRemove(kvp.Key, out _);
            }
        }
    }

    /// <summary>
    /// Handler-facing overload; it always debounces.
    /// </summary>
    private void RefreshCommonProperties()
    {
        this.RefreshCommonProperties(debounce: true);
    }

    /// <summary>
    /// Each call cancels and replaces refreshCts, so only the latest refresh applies its results.
    /// The same source also supplies the tokens for schedule fetches started by OnServerAdded and
    /// OnSchedulesUpdated. A null source means the page is unloaded, and nothing runs.
    /// </summary>
    private void RefreshCommonProperties(bool debounce)
    {
        CancellationToken ct;
        lock (this.refreshCtsLock)
        {
            if (this.refreshCts is null)
            {
                return;
            }

            try
            {
                // The source may already be disposed by another path, in which case no new refresh
                // is started.
                this.refreshCts.Cancel();
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            // The old source is disposed right after its cancel, so a task still waiting on its
            // token sees cancellation and never uses the disposed source itself.
            this.refreshCts.Dispose();
            this.refreshCts = new CancellationTokenSource();
            ct = this.refreshCts.Token;
        }

        // The selection is captured through the UI dispatcher before the background task starts,
        // so the task works on this fixed list even if the selection changes again.
        var selectedCameraRecordModels = this.GetSelectedRecordingSettingModels();
        Task.Run(async () =>
        {
            if (debounce)
            {
                // The 50 ms delay merges bursts. If the selection changes five times within 50 ms,
                // each call cancels the previous token, the earlier delays throw
                // OperationCanceledException, and only the last task reaches
                // SetCommonPropertiesAsync.
                await Task.Delay(50, ct);
            }

            if (!ct.IsCancellationRequested)
            {
                await this.SetCommonPropertiesAsync(selectedCameraRecordModels, ct);
            }
        }, ct).CrashOnFaulted();
    }

    /// <summary>
    /// Refreshes common properties based on the provided camera collection if it matches the current selection.
    /// This ensures UI updates are consistent with the current selection state.
    /// </summary>
    /// <param name="cameras">The camera collection that triggered the refresh</param>
    private void RefreshCommonProperties(IEnumerable<CameraRecordModel>? cameras)
    {
        // A null set cannot be compared, so a normal debounced refresh runs.
        if (cameras == null)
        {
            this.RefreshCommonProperties();
            return;
        }

        try
        {
            var selectedCameras = this.GetSelectedRecordingSettingModels();
            // Compared as sets, so order and duplicates do not matter, and entries with a null
            // camera are skipped. Example: selection {A, B} and provided {B, A, A} are equal, so
            // the refresh runs; provided {A} is not equal, so the refresh is skipped.
            var selectedIds = new HashSet<CameraId>(
                selectedCameras.Where(c => c?.Camera != null).Select(c => new CameraId(c.Camera)));
            var camerasToCheckIds = new HashSet<CameraId>(
                cameras.Where(c => c?.Camera != null).Select(c => new CameraId(c.Camera)));

            if (!selectedIds.SetEquals(camerasToCheckIds))
            {
                Log.Trace("RefreshCommonProperties: Provided camera set does not match current selection, skipping refresh");
                return;
            }
            
            this.RefreshCommonProperties(debounce: true);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn("Failed to compare camera lists before refreshing common properties: {0}", ex);
        }
    }

    /// <summary>
    /// Runs on a background thread. All values are computed here and then applied in one dispatched
    /// block. The token is checked between steps and again inside the dispatch, because a newer
    /// refresh may have started while this one was running, and a stale result must not overwrite
    /// it.
    /// </summary>
    private async Task SetCommonPropertiesAsync(List<CameraRecordModel> selected, CancellationToken ct)
    {
        try
        {
            if (ct.IsCancellationRequested)
            {
                return;
            }

            // A single camera that is not ready (mid-save or marked on disconnect) disables
            // configuration for the whole selection, and the child view models are left untouched.
            if (selected.Any(c => !c.IsReadyForConfiguration))
            {
                await this.dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                    this.IsConfigurationEnabled = false;
                    this.IsMultiConfiguration = false;
                });
                return;
            }

            var configurableCameras = selected.Where(this.IsConfigurable).ToList();
            // When nothing is configurable, the children still receive the whole selection, so
            // they can show its settings while configuration stays disabled. Example: 0
            // configurable means disabled and not multi; 1 means enabled and not multi; 3 means
            // enabled and multi.
            var camerasForConfiguration = configurableCameras.Count > 0 ? configurableCameras : selected;

            if (ct.IsCancellationRequested)
            {
                return;
            }

            var isConfigurationEnabled = configurableCameras.Count > 0;
            var isMultiConfiguration = configurableCameras.Count > 1;
            // If none of the selected cameras is configurable, this looks at all of them;
            // otherwise only at the configurable ones.
            var isAnyUsingTelvonexRecorder = camerasForConfiguration.Any(c => c.RecordingInformation?.IsStorageTelvonexRecorder == true);
            var isAnyVmdMultiConfigurationEnabled = this.GetAnyVmdMultiConfigurationEnabled();

            if (ct.IsCancellationRequested)
            {
                return;
            }

            var serverIds = camerasForConfiguration.Select(c => c.ServerId).Distinct().ToList();
            // Schedules are narrowed to the servers of the cameras being configured before they
            // reach the children.
            var availableSchedules = this.schedules.Where(s => serverIds.Contains(s.ServerId)).ToList();
            // Computed in the background from activeUpdates; the UI only compares and assigns the
            // result.
            var isAnySelectedCameraUpdating = camerasForConfiguration.Any(this.IsCameraUpdating);

            await this.dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                // Tracks only the two properties here that IsApplyEnabled depends on, so the Apply
                // notification is recomputed only when one of them actually changed.
                bool anyPropertyChanged = false;
                
                if (this.IsConfigurationEnabled != isConfigurationEnabled)
                {
                    this.IsConfigurationEnabled = isConfigurationEnabled;
                    anyPropertyChanged = true;
                }

                if (this.IsMultiConfiguration != isMultiConfiguration)
                {
                    this.IsMultiConfiguration = isMultiConfiguration;
                }

                if (this.IsAnyUsingTelvonexRecorder != isAnyUsingTelvonexRecorder)
                {
                    this.IsAnyUsingTelvonexRecorder = isAnyUsingTelvonexRecorder;
                }

                if (this.IsAnyVmdMultiConfigurationEnabled != isAnyVmdMultiConfigurationEnabled)
                {
                    this.IsAnyVmdMultiConfigurationEnabled = isAnyVmdMultiConfigurationEnabled;
                }

                // All four children receive the same camera list and the same filtered schedules,
                // so they describe the same set of cameras.
                this.MotionSettingsViewModel.SetConfiguration(camerasForConfiguration, availableSchedules);
                this.ContinuousSettingsViewModel.SetConfiguration(camerasForConfiguration, availableSchedules);
                this.ManualSettingsViewModel.SetConfiguration(camerasForConfiguration, availableSchedules);
                this.ObjectDetectionSettingsViewModel.SetConfiguration(camerasForConfiguration, availableSchedules);
                // Runs after SetConfiguration, because the new configuration can change the
                // selected profiles and rule states that the icons compare.
                this.UpdateProfileReuseIcons();

                if (this.IsAnySelectedCameraUpdating != isAnySelectedCameraUpdating)
                {
                    this.IsAnySelectedCameraUpdating = isAnySelectedCameraUpdating;
                    anyPropertyChanged = true;
                }
                
                if (anyPropertyChanged)
                {
                    this.UpdateIsApplyEnabledNotification();
                }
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
    /// The configuration state is built from the children's current, unsaved values. The flag is
    /// true if any configurable selected camera would end up recording only through object
    /// detection.
    /// </summary>
    private void UpdateObjectDetectionWarning()
    {
        var newSettings = new RecordingMethodConfigurationState(this.MotionSettingsViewModel, this.ContinuousSettingsViewModel, this.ManualSettingsViewModel, this.ObjectDetectionSettingsViewModel);
        this.IsOnlyUsingObjectDetectionOnAnyCamera = this.GetSelectedRecordingSettingModels().Where(this.IsConfigurable)
            .Any(c => this.IsOnlyUsingObjectDetection(c, newSettings));
    }

    /// <summary>
    /// All indicators are cleared first, so turning off the continuous rule or clearing its profile
    /// also removes icons set earlier.
    /// </summary>
    private void UpdateProfileReuseIcons()
    {
        ResetReuseIndicator(this.MotionSettingsViewModel);
        ResetReuseIndicator(this.ManualSettingsViewModel);
        ResetReuseIndicator(this.ObjectDetectionSettingsViewModel);

        // A null IsRuleEnabled counts as disabled through GetValueOrDefault.
        if (!this.ContinuousSettingsViewModel.RuleStateViewModel.IsRuleEnabled.GetValueOrDefault())
        {
            return;
        }

        var continuousProfile = this.ContinuousSettingsViewModel.SelectedProfile;
        if (string.IsNullOrEmpty(continuousProfile))
        {
            return;
        }

        UpdateReuseIndicator(this.MotionSettingsViewModel, continuousProfile);
        UpdateReuseIndicator(this.ManualSettingsViewModel, continuousProfile);
        UpdateReuseIndicator(this.ObjectDetectionSettingsViewModel, continuousProfile);
    }

    /// <summary>
    /// Clears both the icon flag and the continuous profile shown next to the child's own profile.
    /// </summary>
    private static void ResetReuseIndicator(RecordingSettingsViewModelBase settings)
    {
        settings.StreamProfileViewModel.ShowReuseIcon = false;
        settings.StreamProfileViewModel.ContinuousProfile = null;
    }

    /// <summary>
    /// The continuous profile is always passed on, but the icon appears only when this child's rule
    /// is enabled and uses the same profile. Example: continuous uses X, motion is enabled with X
    /// and gets the icon; manual is disabled with X, so it receives X but shows no icon.
    /// </summary>
    private static void UpdateReuseIndicator(RecordingSettingsViewModelBase settings, string continuousProfile)
    {
        settings.StreamProfileViewModel.ContinuousProfile = continuousProfile;
        
        if (settings.RuleStateViewModel.IsRuleEnabled.GetValueOrDefault() &&
            continuousProfile == settings.SelectedProfile)
        {
            settings.StreamProfileViewModel.ShowReuseIcon = true;
        }
    }

    /// <summary>
    /// Only the motion and object detection children are validated. A missing child counts as
    /// valid.
    /// </summary>
    private bool ValidateSettings()
    {
        return (this.MotionSettingsViewModel?.Validate() ?? true) &&
               (this.ObjectDetectionSettingsViewModel?.Validate() ?? true);
    }

    /// <summary>
    /// True if any of the four children reports a change; a missing child counts as unchanged.
    /// </summary>
    private bool HasChanges()
    {
        return this.MotionSettingsViewModel?.HasChanged == true ||
               this.ContinuousSettingsViewModel?.HasChanged == true ||
               this.ManualSettingsViewModel?.HasChanged == true ||
               this.ObjectDetectionSettingsViewModel?.HasChanged == true;
    }

    /// <summary>
    /// Checks if any camera has multiple active motion detections configured on the same device,
    /// which is not supported simultaneously.
    /// </summary>
    /// <returns>True if any device has multiple active VMD, false otherwise.</returns>
    private bool GetAnyVmdMultiConfigurationEnabled()
    {
        // Entries are grouped by device MAC address, so several camera entries of one device land
        // in one group. Example: two entries of one device, both ready with motion detection
        // enabled, count 2, which is above 1, so the result is true.
        return this.Cameras
            .GroupBy(c => c.Camera.Device.MacAddress)
            .Any(group => GetNumberOfActiveMotionDetection(group) > 1);
    }

    private static int GetNumberOfActiveMotionDetection(IGrouping<string, CameraRecordModel> group)
    {
        // Only cameras that are ready and have recording information loaded are counted, so a
        // camera whose data is still loading never pushes a device over the limit.
        return group.Count(x => x.IsReadyForConfiguration &&
                                x.RecordingInformation != null &&
                                x.RecordingInformation.MotionDetectionEnabledSetting == true);
    }

    /// <summary>
    /// Reads the selection on the UI thread, so SelectedCameras is not enumerated while the UI is
    /// changing it, and returns a new list the caller owns. Any failure, including an
    /// InvalidCastException from an item that is not a CameraRecordModel, is logged and returned as
    /// an empty list, which callers treat as nothing selected.
    /// </summary>
    private List<CameraRecordModel> GetSelectedRecordingSettingModels()
    {
        try
        {
            return this.dispatcherService.DispatchOnUIThread(() => 
            {
                try
                {
                    return this.SelectedCameras?.Cast<CameraRecordModel>().ToList() ?? [];
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn("Failed to cast SelectedCameras to CameraRecordModel on UI thread: {0}", ex);
                    return [];
                }
            }) ?? [];
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn("Failed to capture selected cameras snapshot: {0}", ex);
            return [];
        }
    }

    private async Task SaveAllSettingsAsync()
    {
        try
        {
            // Validation is repeated here because the command may run after the settings have
            // become invalid.
            if (!this.ValidateSettings())
            {
                return;
            }

            var selectedCameras = this.GetSelectedRecordingSettingModels();
            var configurableCameras = selectedCameras
                .Where(this.IsConfigurable)
                .ToList();

            // Cameras already being written by another save are left out, so one camera is never
            // part of two concurrent saves.
            var cameras = configurableCameras
                .Where(c => !this.IsCameraUpdating(c))
                .ToList();

            var camerasWithData = cameras.Where(c => c.RecordingInformation != null).ToList();
            if (camerasWithData.Count == 0)
            {
                Log.Warn("SaveAllSettingsAsync: No cameras with loaded RecordingInformation available to update");
                return;
            }

            // Only cameras with recording information loaded are written; the others are just
            // counted in the log.
            if (camerasWithData.Count < cameras.Count)
            {
                Log.Warn("SaveAllSettingsAsync: {0} cameras still loading, updating only {1} cameras with loaded data", 
                    cameras.Count - camerasWithData.Count, camerasWithData.Count);
            }

            var newSettings = new RecordingMethodConfigurationState(this.MotionSettingsViewModel, this.ContinuousSettingsViewModel, this.ManualSettingsViewModel, this.ObjectDetectionSettingsViewModel);
            // The warning is shown before any camera is marked as updating. Its default button is
            // No, so any answer other than Yes leaves everything unchanged.
            if (camerasWithData.Any(c => this.IsOnlyUsingObjectDetection(c, newSettings)))
            {
                var result = await this.dispatcherService.DispatchOnUIThreadAsync(() => 
                    this.viewService.ShowMessageBoxWithTelemetry(this.View?.FindOwner() ?? Application.Current.MainWindow,
                    Resources.ConfigureRecordingMethod_OnlyObjectDetection_WarningText,
                    Resources.ConfigureRecordingMethod_OnlyObjectDetection_WarningHeader,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning,
                    MessageBoxResult.No,
                    UserInteractionTelemetryResources.RecordingConfigurationNotRecommendedWarning));

                if (result != MessageBoxResult.Yes)
                {
                    Log.Info("User cancelled object detection warning");
                    return;
                }
            }

            // A single source is shared by every camera in this save; see activeUpdates.
            var updateCts = new CancellationTokenSource();
            var cameraIdsToUpdate = camerasWithData.Select(c => new CameraId(c.Camera)).ToList();

            try
            {
                foreach (var camera in camerasWithData)
                {
                    var cameraId = new CameraId(camera.Camera);
                    // Entries are added and cameras marked not ready before the UI is told. This
                    // makes IsConfigurable and IsCameraUpdating exclude them at once, and makes
                    // OnCameraUpdated skip refreshes while the save runs.
                    this.activeUpdates[cameraId] = updateCts;
                    camera.IsReadyForConfiguration = false;
                }

                await this.dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    this.IsAnySelectedCameraUpdating = true;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(UpdatingCameraCount)));
                    this.UpdateIsApplyEnabledNotification();
                    CommandManager.InvalidateRequerySuggested();
                });

                // Snapshots are taken before and after the server calls, keyed by camera Id, and
                // compared afterwards for telemetry. Cameras without an Id are left out.
                var oldConfigurations = GetRecordingMethodTelemetryProperties(camerasWithData);
                // Rules are built from the children's current values and the cached schedules for
                // the cameras being saved, not for the whole selection.
                var (rules, averageBitrateUpdates, disabledManualRecordingCameras) = this.GetNewRules(camerasWithData, newSettings);
                
                Log.Info("Built {0} rules, {1} bitrate updates", rules.Count, averageBitrateUpdates.Count);

                // Both server calls run inside the scope returned by SuppressExternalUpdates.
                // Rules are applied before the reload, so the reload reads the new state.
                using (this.Cameras.SuppressExternalUpdates())
                {
                    await this.ApplyUpdatesAsync(camerasWithData, rules, averageBitrateUpdates, disabledManualRecordingCameras, updateCts.Token);
                    Log.Debug("Updates applied to server");

                    // Only the saved cameras are reloaded, with the save's token, so a disconnect
                    // can also abort the reload.
                    await this.Cameras.UpdateAsync(cameraIdsToUpdate, false, updateCts.Token);
                    Log.Debug("Cameras reloaded from server");
                }

                var newConfigurations = GetRecordingMethodTelemetryProperties(camerasWithData);
                this.SendMediaProfileChangeTelemetry(camerasWithData, oldConfigurations, newConfigurations);

                Log.Info("Successfully saved recording settings for {0} cameras", camerasWithData.Count);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Camera update operation was cancelled");
                throw;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error("Failed to save camera settings: {0}", ex);
                await this.dispatcherService.DispatchOnUIThreadAsync(() =>
                    this.viewService.ShowMessageBoxWithTelemetry(this.View?.FindOwner() ?? Application.Current.MainWindow,
                        Resources.Rules_Failed_Update,
                        Resources.RecordSettings_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        UserInteractionTelemetryResources.FailedToUpdateRules));
            }
            finally
            {
                // TryRemove tolerates entries already removed by the disconnect handler or by
                // CancelAllActiveUpdates.
                foreach (var camera in camerasWithData)
                {
                    var cameraId = new CameraId(camera.Camera);
                    this.activeUpdates.TryRemove(cameraId, out _);
                }

                // The source may already have been disposed by another path; disposing a
                // CancellationTokenSource twice does not throw.
                updateCts?.Dispose();

                // Readiness is restored on the UI thread, and the refresh runs without debounce so
                // the panel shows the reloaded values at once. Every property is then re-announced
                // so that bindings pick up the reloaded cameras.
                await this.dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    foreach (var camera in camerasWithData)
                    {
                        camera.IsReadyForConfiguration = true;
                    }
                    
                    this.IsAnySelectedCameraUpdating = false;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(UpdatingCameraCount)));

                    this.RefreshCommonProperties(debounce: false);

                    this.UpdateIsApplyEnabledNotification();
                    this.NotifyAllPropertiesChanged();
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Error("Error when saving settings: {0}", ex);
        }
    }

    /// <summary>
    /// A refresh here would replace what the children show. It is skipped while any selected camera
    /// is not ready (for example mid-save), when the update does not touch the selection, or when
    /// edits are pending.
    /// </summary>
    private void OnCameraUpdated(object? sender, CameraUpdatedEventArgs e)
    {
        var selectedModels = this.GetSelectedRecordingSettingModels();
        if (selectedModels.Any(c => !c.IsReadyForConfiguration))
        {
            Log.Trace("OnCameraUpdated: Selected cameras not ready for configuration, skipping refresh");
            return;
        }

        // A null event or an empty Id list is treated as possibly affecting the selection, so the
        // code falls through to the later checks.
        if (e?.CameraIds is { Count: > 0 })
        {
            var selectedIds = new HashSet<CameraId>(
                selectedModels.Where(c => c?.Camera != null).Select(c => new CameraId(c.Camera)));
            var updatedIds = new HashSet<CameraId>(e.CameraIds);

            // Example: selection {A, B} and updated {C} do not overlap, so no refresh runs;
            // updated {B, C} overlaps, so the code continues.
            if (!selectedIds.Overlaps(updatedIds))
            {
                Log.Trace("OnCameraUpdated: Updated cameras do not affect selection, skipping refresh");
                return;
            }
        }

        // A refresh would overwrite the user's unsaved edits with the server state, so it is
        // skipped.
        if (this.HasChanges())
        {
            Log.Trace("OnCameraUpdated: Pending changes exist, skipping detail view refresh");
            return;
        }

        this.RefreshCommonProperties(debounce: false);
    }

    /// <summary>
    /// When a server is lost, any save involving its cameras is cancelled and its selected cameras
    /// are locked. When the server reconnects, a normal refresh recomputes the flags.
    /// </summary>
    private void OnServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
    {
        try
        {
            if (e.NewConnectionState == ServerConnectionState.Disconnected ||
                e.NewConnectionState == ServerConnectionState.WaitingForReconnect)
            {
                // Keys are copied to a list first, so the TryRemove calls inside the loop do not
                // change the sequence being read.
                var affectedCameraIds = this.activeUpdates.Keys
                    .Where(cameraId => cameraId.ServerId == e.ServerId)
                    .ToList();

                foreach (var cameraId in affectedCameraIds)
                {
                    // TryRemove and cancel happen together, so each entry is cancelled at most
                    // once here. Because a save shares one source across its cameras, cancelling
                    // it stops the whole save, including its cameras on other servers.
                    if (this.activeUpdates.TryRemove(cameraId, out var cts))
                    {
                        try
                        {
                            cts?.Cancel();
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                        finally
                        {
                            cts?.Dispose();
                        }
                    }
                }

                try
                {
                    var selectedCameras = this.GetSelectedRecordingSettingModels();
                    var affected = selectedCameras.Where(c => c.ServerId == e.ServerId).ToList();
                    if (affected.Count > 0)
                    {
                        // Not awaited; the flags are set on the UI thread. IsConfigurationEnabled
                        // is turned off for the whole page, not just for the affected cameras.
                        this.dispatcherService.DispatchOnUIThreadAsync(() =>
                        {
                            foreach (var camera in affected)
                            {
                                camera.IsReadyForConfiguration = false;
                            }

                            this.IsConfigurationEnabled = false;
                            // Recomputed from the entries that remain, since entries for other
                            // servers may still be active.
                            this.IsAnySelectedCameraUpdating = this.UpdatingCameraCount > 0;
                            this.UpdateIsApplyEnabledNotification();
                            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(UpdatingCameraCount)));
                            CommandManager.InvalidateRequerySuggested();
                        }).CrashOnFaulted();
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn("Failed to mark selected cameras as not ready on server disconnect: {0}", ex);
                }
            }
            
            // A debounced refresh recomputes IsConfigurationEnabled from the current readiness of
            // the selected cameras.
            if (e.NewConnectionState == ServerConnectionState.Connected)
            {
                try
                {
                    this.RefreshCommonProperties();
                    this.UpdateIsApplyEnabledNotification();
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
    /// Continuous and manual rules and bitrate updates are built per camera, and only for children
    /// that report a change. Motion rules are built only for cameras with motion detection
    /// capability. Object detection rules come from that child's ConfiguredCameras instead of the
    /// cameras argument. Helper results of null are dropped. Example: two cameras, continuous and
    /// motion changed, only the first camera supports motion: up to three rules.
    /// </summary>
    private (List<RuleModel> Rules, List<AverageBitrateUpdateDto> AverageBitrateUpdates, List<CameraRecordModel> ManualRecordingStoppedCameras) GetNewRules(IReadOnlyList<CameraRecordModel> cameras, RecordingMethodConfigurationState settings)
    {
        var rules = new List<RuleModel>();
        var averageBitrateUpdates = new List<AverageBitrateUpdateDto>();
        var manualRecordingStoppedCameras = new List<CameraRecordModel>();

        foreach (var camera in cameras)
        {
            // HasChanged does not depend on the camera, so each camera in the loop gets the same
            // decision.
            if (this.ContinuousSettingsViewModel.HasChanged)
            {
                var continuousRule = RecordingMethodHelper.GetNewContinuousRule(settings, camera, this.schedules);
                if (continuousRule != null)
                {
                    rules.Add(continuousRule);
                }
            }

            if (this.ManualSettingsViewModel.HasChanged)
            {
                var manualRule = RecordingMethodHelper.GetNewManualRule(settings, camera);
                if (manualRule != null)
                {
                    rules.Add(manualRule);
                    // A manual rule that comes out disabled also marks its camera, so
                    // ApplyUpdatesAsync stops an active manual recording on it.
                    if (manualRule.IsEnabled == false)
                    {
                        manualRecordingStoppedCameras.Add(camera);
                    }
                }
            }

            // The same camera-independent decision is made for each camera; see
            // ShouldUpdateAverageBitrate.
            if (this.ShouldUpdateAverageBitrate())
            {
                averageBitrateUpdates.AddRange(RecordingMethodHelper.GetAverageBitrateUpdates(settings, camera));
            }
        }

        if (this.MotionSettingsViewModel.HasChanged)
        {
            var motionRules = cameras
                .Where(s => s.Camera.Capabilities.HasMotionDetection)
                .Select(camera => RecordingMethodHelper.GetNewMotionRule(settings, camera, this.schedules))
                .Where(rule => rule != null);
            rules.AddRange(motionRules);
        }

        if (this.ObjectDetectionSettingsViewModel?.HasChanged == true)
        {
            var objectDetectionRules = this.ObjectDetectionSettingsViewModel.EnableObjectDetectionScenarioViewModel.ConfiguredCameras.ToList()
                .Select(camera => RecordingMethodHelper.GetNewObjectDetectionRule(settings, camera, this.schedules))
                .Where(rule => rule != null);
            rules.AddRange(objectDetectionRules);
        }

        return (rules, averageBitrateUpdates, manualRecordingStoppedCameras);
    }

    /// <summary>
    /// Bitrate updates run first under a progress dialog, then active manual recordings are
    /// stopped, then the rules are written. Only the rule update receives ct; the bitrate call uses
    /// the dialog's own token.
    /// </summary>
    private async Task ApplyUpdatesAsync(
        IReadOnlyList<CameraRecordModel> cameras,
        List<RuleModel> newRules,
        List<AverageBitrateUpdateDto> averageBitrateUpdates,
        List<CameraRecordModel> disabledManualRecordingCameras,
        CancellationToken ct)
    {
        if (averageBitrateUpdates.Any())
        {
            await this.progressService.ShowProgressWithTelemetryAsync(
                this,
                (vm, token) =>
                {
                    vm.Title = Resources.RecordingMethodViewModel_AverageBitrateUpdate_ProgressTitle;
                    vm.Message = Resources.RecordingMethodViewModel_AverageBitrateUpdate_ProgressMessage;
                    vm.AddErrorMessage<Exception>(Resources.RecordingMethodViewModel_AverageBitrateUpdate_ProgressErrorMessage);
                    return this.averageBitrateFacade.UpdateAverageBitratesAsync(averageBitrateUpdates, token);
                },
                UserInteractionTelemetryResources.UpdatingAverageBitrateSettings);
        }

        await this.TurnOffActiveManualRecordingsAsync(disabledManualRecordingCameras);

        // Every camera with an Id is passed, including cameras for which no new rule was built.
        // Cameras without an Id are skipped.
        var cameraIds = cameras
            .Where(c => c.Camera.Id != null)
            .Select(c => new CameraIdDto(c.Camera.ServerId, c.Camera.Id!.Value))
            .ToList();

        await this.ruleService.UpdateCameraRecordingSettingsRulesAsync(newRules, cameraIds, ct);
    }

    /// <summary>
    /// Cameras are grouped by server, so one StopAsync call goes to each server. The calls are
    /// awaited one after another, and cameras without an Id are dropped from their group.
    /// </summary>
    private async Task TurnOffActiveManualRecordingsAsync(List<CameraRecordModel> manualRecordingStoppedCameras)
    {
        var cameraGroupedByServer = manualRecordingStoppedCameras.GroupBy(camera => camera.ServerId).ToList();
        foreach (var group in cameraGroupedByServer)
        {
            await this.manualRecorderService.StopAsync(group.Key, group.Where(c => c.Camera.Id != null).Select(c => c.Camera.Id!.Value).ToList());
        }
    }

    /// <summary>
    /// Keyed by the integer camera Id; a later camera with the same Id replaces the earlier entry.
    /// </summary>
    private static Dictionary<int, RecordingMethodTelemetryProperties> GetRecordingMethodTelemetryProperties(
        IReadOnlyList<CameraRecordModel> cameras)
    {
        var configurations = new Dictionary<int, RecordingMethodTelemetryProperties>();
        foreach (var camera in cameras)
        {
            if (camera.Camera.Id is {} cameraId)
            {
                configurations[cameraId] = new RecordingMethodTelemetryProperties(camera);
            }
        }
        return configurations;
    }

    private void SendMediaProfileChangeTelemetry(
        IReadOnlyList<CameraRecordModel> cameras,
        Dictionary<int, RecordingMethodTelemetryProperties> oldConfigurations,
        Dictionary<int, RecordingMethodTelemetryProperties> newConfigurations)
    {
        // A camera is compared only when both snapshots contain its Id.
        foreach (var camera in cameras)
        {
            if (camera.Camera.Id is not {} cameraId)
            {
                continue;
            }

            if (oldConfigurations.TryGetValue(cameraId, out var oldSettings)
                && newConfigurations.TryGetValue(cameraId, out var newSettings))
            {
                this.SendMediaProfileChangeTelemetry(camera, oldSettings, newSettings);
            }
        }
    }

    private void SendMediaProfileChangeTelemetry(
        CameraRecordModel camera,
        RecordingMethodTelemetryProperties oldSettings,
        RecordingMethodTelemetryProperties newSettings)
    {
        // Only differing values are kept, and new values that are null or equal to "-1" are
        // dropped. At most one event is sent per camera, tagged with the device MAC address and
        // carrying the remaining differences as JSON.
        var propertyDiffs = TelemetryHelper.GetPropertyDiffs(oldSettings, newSettings)
            .Where(x => x.Value.IsDifferent && x.Value.NewValue != null && x.Value.NewValue != "-1")
            .ToDictionary(x => x.Key, x => x.Value);

        if (propertyDiffs.Any())
        {
            Telemetry.Event(
                TelemetryCategory.Cameras,
                "MediaProfileChange",
                new TelemetryProperties
                {
                    [TelemetryProperty.TelemetryRelation] = camera.Camera.Device.MacAddress,
                    [TelemetryProperty.NewValue] = JsonConvert.SerializeObject(propertyDiffs)
                });
        }
    }

    /// <summary>
    /// A null value in the configuration state means the user did not set it, and the camera's
    /// stored setting is used instead. Example: object detection can be enabled and the state says
    /// true; continuous is null and stored as false; motion is false in the state. The result is
    /// true.
    /// </summary>
    private bool IsOnlyUsingObjectDetection(CameraRecordModel camera, RecordingMethodConfigurationState configurationState)
    {
        bool isOnlyObjectDetection = camera.RecordingInformation?.ObjectDetectionRecordSetting?.CanBeEnabled == true &&
                                     (configurationState.IsObjectDetectionEnabled ?? camera.RecordingInformation.ObjectDetectionRecordSetting.IsEnabled);

        if (!isOnlyObjectDetection)
        {
            return false;
        }

        // Reached only when RecordingInformation and its object detection setting are non-null,
        // because of the check above.
        var isContinuousEnabled =
            configurationState.IsContinuousEnabled ?? camera.RecordingInformation.ContinuousRecordSetting.IsEnabled;
        if (isContinuousEnabled)
        {
            return false;
        }

        // A camera whose motion detection cannot be enabled counts as motion off.
        var isMotionEnabled =
            camera.RecordingInformation?.MotionDetectionRecordSetting?.CanBeEnabled == true &&
            (configurationState.IsMotionEnabled ?? camera.RecordingInformation.MotionDetectionRecordSetting.IsEnabled);

        return isMotionEnabled == false;
    }

    /// <summary>
    /// Same rule as IsApplyEnabled. The empty-selection check returns false before any filtering is
    /// done.
    /// </summary>
    private bool CanExecuteSaveAll()
    {
        if (!this.ValidateSettings() || !this.HasChanges() || !this.IsConfigurationEnabled)
        {
            return false;
        }
        
        var selectedCameras = this.GetSelectedRecordingSettingModels();

        if (selectedCameras == null || selectedCameras.Count == 0)
        {
            return false;
        }

        var configurableCameras = selectedCameras
            .Where(this.IsConfigurable)
            .ToList();

        return configurableCameras.Any(c => !this.IsCameraUpdating(c));
    }

    private void OnCamerasLoaded(object? sender, EventArgs e)
    {
        // This is where the initial loading phase ends; ShowProgressRing then depends only on
        // saves in progress.
        this.IsCamerasInitialLoading = false;
    }

    /// <summary>
    /// The value is recomputed on every call, but a change notification is raised only when it
    /// differs from the last announced value. This keeps bindings from re-evaluating the selection
    /// on every child property change.
    /// </summary>
    private void UpdateIsApplyEnabledNotification()
    {
        var newValue = this.IsApplyEnabled;
        if (this.cachedIsApplyEnabled != newValue)
        {
            this.cachedIsApplyEnabled = newValue;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.IsApplyEnabled)));
        }
    }

    private bool ShouldUpdateAverageBitrate()
    {
        // True when the average bitrate itself changed, or when the selected profile changed while
        // average bitrate is enabled. A null AverageBitrateEnabled counts as off.
        return this.ContinuousSettingsViewModel.AverageBitrateHasChanged ||
               (this.ContinuousSettingsViewModel.SelectedProfileHasChanged && 
                this.ContinuousSettingsViewModel.AverageBitrateViewModel.AverageBitrateEnabled == true);
    }

    #endregion
}
