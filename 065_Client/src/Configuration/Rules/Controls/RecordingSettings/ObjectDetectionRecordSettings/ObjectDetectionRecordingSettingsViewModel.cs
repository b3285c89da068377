/*
 * Holds the object detection recording settings shared by a set of cameras and tracks whether the
 * user has edited them. SetConfiguration passes the cameras to the child view models.
 * SetConfigurationInternal then reads the existing rules of the configured cameras, fills each
 * field with the value they have in common, and snapshots that state as the original. Changes on
 * this object, on its child view models, or on the selected schedule or event category all lead to
 * UpdatePropertyChanged, which recomputes HasChanged by comparing current values with the
 * snapshot. Turning the rule on can also start configuring object detection on cameras that still
 * need it, and failures are shown in a message box.
 */
#nullable enable
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.Controls.EventCategorySetting;
using Client.Configuration.Rules.Controls.ObjectDetectionSettings;
using Client.Configuration.Rules.Controls.ScheduleSetting;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.EventCategories;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Schedules.Models;
using Client.Properties;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ObjectDetectionRecordSettings;

public class ObjectDetectionRecordingSettingsViewModel : RecordingSettingsViewModelBase
{
    /// <summary>
    /// Used only to show the combined failure messages when configuring object detection fails.
    /// </summary>
    private readonly IViewService viewService;

    /// <summary>
    /// Snapshot written by SetCurrentSettingsAsOriginalSettings; EvaluateHasChanged compares live
    /// values against these fields.
    /// </summary>
    private bool? isRuleEnabledOriginal;
    /// <summary>
    /// A schedule is compared by its Id together with its ServerId, so both are kept; each is null
    /// when no schedule is selected.
    /// </summary>
    private int? scheduleIdOriginal;
    private ServerId? scheduleServerIdOriginal;
    private string selectedProfileOriginal;

    /// <summary>
    /// Event categories are compared the same way as schedules, by Id plus ServerId.
    /// </summary>
    private int? eventCategoryIdOriginal;
    private ServerId? eventCategoryServerIdOriginal;

    private int prebufferTimeOriginal;
    private int postbufferTimeOriginal;
    private int triggerPeriodTimeOriginal;
    private bool? isRaiseAlarmOriginal;
    private bool? isMobileNotificationOriginal;

    public ObjectDetectionRecordingSettingsViewModel(
        IViewService viewService,
        Func<ScheduleSettingViewModel> scheduleSettingViewModelProvider,
        Func<EventCategorySettingViewModel> eventCategoryViewModelProvider,
        Func<RecordingMethodTitleEnableViewModel, ObjectDetectionSettingsViewModel> objectDetectionSettingsViewModelViewModelProvider,
        Func<RuleStateViewModel, ObjectDetectionRecordingSettingsViewModel, EnableObjectDetectionScenarioViewModel> enableObjectDetectionScenarioViewModelProvider)
        : base(RecordingMethodType.ObjectDetection)
    {
        this.viewService = viewService;

        // Fields start at null or -1 before SetConfiguration supplies real values; the snapshot at
        // the end of the constructor records these starting values, so HasChanged begins false.
        RuleStateViewModel.IsConfigurable = null;
        TriggerPeriodUpDownControlViewModel = new TriggerPeriodUpDownControlViewModel();
        PrebufferTime = -1;
        PostbufferTime = -1;
        TriggerPeriodUpDownControlViewModel.TriggerPeriod = -1;
        IsRaiseAlarm = null;
        IsMobileNotification = null;

        RecordingMethodTitleEnableViewModel.Title = Resources.ObjectDetection;
        HasAdvancedSettings = true;

        // The scenario view model receives the shared rule state and this instance.
        EnableObjectDetectionScenarioViewModel = enableObjectDetectionScenarioViewModelProvider(RuleStateViewModel, this);
        ScheduleSettingViewModel = scheduleSettingViewModelProvider();
        ObjectDetectionSettingsViewModel = objectDetectionSettingsViewModelViewModelProvider(RecordingMethodTitleEnableViewModel);

        // Must run after ScheduleSettingViewModel is assigned, because it reads its
        // SelectedSchedule to attach the first listener.
        ListenSelectedScheduleChanged();
        EventCategorySettingViewModel = eventCategoryViewModelProvider();
        ListenSelectedEventCategoryChanged();

        // Every subscription below feeds, directly or indirectly, into UpdatePropertyChanged.
        RuleStateViewModel.PropertyChanged += RuleStateViewModelOnPropertyChanged;
        ScheduleSettingViewModel.PropertyChanged += ScheduleSettingViewModelOnPropertyChanged;
        EventCategorySettingViewModel.PropertyChanged += EventCategorySettingViewModelPropertyChanged;
        EnableObjectDetectionScenarioViewModel.PropertyChanged += EnableObjectDetectionScenarioViewModelOnPropertyChanged;
        PropertyChanged += OnPropertyChanged;
        TriggerPeriodUpDownControlViewModel.PropertyChanged += TriggerPeriodUpDownControlViewModelOnPropertyChanged;

        SetCurrentSettingsAsOriginalSettings();
    }

    public ScheduleSettingViewModel ScheduleSettingViewModel { get; }

    public EnableObjectDetectionScenarioViewModel EnableObjectDetectionScenarioViewModel { get; }

    public TriggerPeriodUpDownControlViewModel TriggerPeriodUpDownControlViewModel { get; }

    public EventCategorySettingViewModel EventCategorySettingViewModel { get; }

    public ObjectDetectionSettingsViewModel ObjectDetectionSettingsViewModel { get; }

    public int PrebufferTime
    {
        get => Get<int>();
        set
        {
            Set(value);
            UpdatePropertyChanged();
        }
    }

    public int PostbufferTime
    {
        get => Get<int>();
        set
        {
            Set(value);
            UpdatePropertyChanged();
        }
    }

    public bool? IsRaiseAlarm
    {
        get => Get<bool?>();
        set
        {
            Set(value);
            UpdatePropertyChanged();
        }
    }

    public bool? IsMobileNotification
    {
        get => Get<bool?>();
        set
        {
            Set(value);
            UpdatePropertyChanged();
        }
    }

    public bool HasChanged
    {
        get => Get<bool>();
        private set => Set(value);
    }

    /// <summary>
    /// The getter reads from the object detection child, and the setter writes to both the base and
    /// the child so the two stay in step.
    /// </summary>
    protected override CameraRecordModel SelectedCamera
    {
        get => ObjectDetectionSettingsViewModel.SelectedCamera;
        set
        {
            base.SelectedCamera = value;
            ObjectDetectionSettingsViewModel.SelectedCamera = value;
        }
    }

    public override void SetConfiguration(IReadOnlyList<CameraRecordModel> cameraModels, IReadOnlyList<ScheduleModel> schedules)
    {
        // Set before the base configuration and the child's asynchronous reload so both see the
        // full camera list.
        ObjectDetectionSettingsViewModel.AoaCompatibleCameras = cameraModels;

        base.SetConfiguration(cameraModels, schedules);
        // Runs fire-and-forget; a faulted task is routed through CrashOnFaulted instead of being
        // awaited here.
        ObjectDetectionSettingsViewModel.SetConfigurationAsync().CrashOnFaulted();
        // Must precede the read of ConfiguredCameras below, which depends on this call.
        EnableObjectDetectionScenarioViewModel.SetConfiguration(cameraModels, false);
        // Event categories are offered only from servers of cameras whose storage is not
        // IsStorageTelvonexRecorder.
        EventCategorySettingViewModel.SetConfiguration(cameraModels.Where(c => !c.RecordingInformation.IsStorageTelvonexRecorder).Select(c => c.ServerId).ToList());

        var configuredCameraModels = EnableObjectDetectionScenarioViewModel.ConfiguredCameras;

        // Must happen before SetConfigurationInternal, which passes
        // ScheduleSettingViewModel.Schedules to the base and picks the common schedule from them.
        ScheduleSettingViewModel.PopulateSchedules(schedules);

        SetConfigurationInternal(configuredCameraModels);
    }

    /// <summary>
    /// Can also be called on its own with a new list of configured cameras; it re-reads their rules
    /// and resets the snapshot. Because it calls the base again, the base ends up holding only the
    /// configured cameras, not the full list given to SetConfiguration.
    /// </summary>
    public void SetConfigurationInternal(IReadOnlyList<CameraRecordModel> configuredCameraModels)
    {
        base.SetConfiguration(configuredCameraModels, ScheduleSettingViewModel.Schedules);

        var ruleModels = RecordingMethodHelper.GetRuleModels(configuredCameraModels.Select(c => c.RecordingInformation), RecordingMethodType).ToList();

        // Takes the first RecordActionModel of each rule, or null when the rule, its actions or
        // such an action is missing, so the list stays index-aligned with ruleModels.
        var recordActions = ruleModels.Select(r => r?.Actions?.FirstOrDefault(action => action is RecordActionModel) as RecordActionModel).ToList();

        var schedules = ruleModels.Select(r => r?.Schedule).ToList();

        // Each Common helper reduces the per-camera values to one shared value. These setters
        // recompute HasChanged against the old snapshot, and the snapshot taken at the end resets
        // it.
        PrebufferTime = RecordingMethodHelper.GetCommonPrebufferTime(recordActions);
        PostbufferTime = RecordingMethodHelper.GetCommonPostbufferTime(recordActions);
        TriggerPeriodUpDownControlViewModel.TriggerPeriod = RecordingMethodHelper.GetCommonTriggerPeriodTime<ObjectDetectionTriggerModel>(ruleModels);
        IsRaiseAlarm = RecordingMethodHelper.GetCommonIsRaiseAlarmEnabled(ruleModels);
        IsMobileNotification = RecordingMethodHelper.GetCommonIsMobileNotificationEnabled(ruleModels);

        EventCategorySettingViewModel.SelectCommonEventCategory(recordActions);
        ScheduleSettingViewModel.SelectedSchedule = ScheduleSettingViewModel.GetCommonSchedule(schedules);

        // Makes the values just loaded count as unchanged, so HasChanged is false right after
        // configuration.
        SetCurrentSettingsAsOriginalSettings();
    }

    protected override bool OnValidate()
    {
        // Both checks must pass. Short-circuiting skips the trigger period check when the base
        // fails.
        return base.OnValidate() && TriggerPeriodUpDownControlViewModel.Validate();
    }

    protected override bool? GetCommonIsEnabled()
    {
        // Reads only the cameras already configured for object detection, not every camera passed
        // to SetConfiguration.
        var ruleModels = RecordingMethodHelper.GetRuleModels(EnableObjectDetectionScenarioViewModel.ConfiguredCameras.Select(c => c.RecordingInformation), RecordingMethodType).ToList();

        return RecordingMethodHelper.GetCommonIsEnabled(ruleModels, RecordingMethodType);
    }

    private void SetCurrentSettingsAsOriginalSettings()
    {
        isRuleEnabledOriginal = RuleStateViewModel.IsRuleEnabled;
        selectedProfileOriginal = SelectedProfile;
        prebufferTimeOriginal = PrebufferTime;
        postbufferTimeOriginal = PostbufferTime;
        isRaiseAlarmOriginal = IsRaiseAlarm;
        isMobileNotificationOriginal = IsMobileNotification;
        scheduleIdOriginal = ScheduleSettingViewModel.SelectedSchedule?.Id;
        scheduleServerIdOriginal = ScheduleSettingViewModel.SelectedSchedule?.ServerId;
        triggerPeriodTimeOriginal = TriggerPeriodUpDownControlViewModel.TriggerPeriod;
        eventCategoryIdOriginal = EventCategorySettingViewModel.SelectedEventCategory?.Id;
        eventCategoryServerIdOriginal = EventCategorySettingViewModel.SelectedEventCategory?.ServerId;

        HasChanged = false;
    }

    private void EnableObjectDetectionScenarioViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(EnableObjectDetectionScenarioViewModel.IncompatibilityReasons))
        {
            UpdateObjectNotSupportedToolTipText();
        }
    }

    /// <summary>
    /// Builds the tooltip from (camera, reason) pairs, with one paragraph per distinct reason.
    /// </summary>
    private void UpdateObjectNotSupportedToolTipText()
    {
        var incompatibilityReasons = EnableObjectDetectionScenarioViewModel.IncompatibilityReasons;

        // With no reasons, the tooltip is cleared instead of being left with stale text.
        if (incompatibilityReasons is null || incompatibilityReasons.Count == 0)
        {
            RecordingMethodTitleEnableViewModel.ObjectNotSupportedToolTipText = string.Empty;
            return;
        }

        var content = incompatibilityReasons
            .GroupBy(r => r.Item2, r => r)
            .Select(group =>
            {
                // Up to three cameras are named and joined with commas; a larger group is shown by
                // count only. For example, five cameras with FirmwareTooLow become the
                // multiple-cameras text formatted with 5.
                var cameraList = group.Count() <= 3
                    ? string.Join(", ", group.Select(r => r.Item1.Name))
                    : string.Format(CultureInfo.CurrentCulture, Resources.RecordingMethod_ObjectNotSupported_MultipleCameras, group.Count());

                // A reason outside these cases maps to an empty format string, so its line is
                // empty and is dropped by the Where below.
                var reasonText = group.Key switch
                {
                    ObjectDetectionSupportResult.ComponentNotStarted => Resources.RecordingMethod_ObjectNotSupported_ComponentNotStarted,
                    ObjectDetectionSupportResult.MultiSensorCamera => Resources.RecordingMethod_ObjectNotSupported_MultiSensorCamera,
                    ObjectDetectionSupportResult.VirtualViewArea => Resources.RecordingMethod_ObjectNotSupported_VirtualViewArea,
                    ObjectDetectionSupportResult.FirmwareTooLow => Resources.RecordingMethod_ObjectNotSupported_FirmwareTooLow,
                    ObjectDetectionSupportResult.AcapNotInstalled => Resources.RecordingMethod_ObjectNotSupported_AcapNotInstalled,
                    _ => string.Empty,
                };

                return string.Format(CultureInfo.CurrentCulture, reasonText, cameraList);
            })
            .Where(line => !string.IsNullOrEmpty(line));

        // Paragraphs are separated by a blank line.
        RecordingMethodTitleEnableViewModel.ObjectNotSupportedToolTipText = string.Join(Environment.NewLine + Environment.NewLine, content);
    }

    private void RuleStateViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only IsRuleEnabled changes are handled here. Configuration starts without being awaited,
        // so HasChanged is recomputed before it finishes.
        if (e.PropertyName == nameof(RuleStateViewModel.IsRuleEnabled))
        {
            if (ShouldConfigure())
            {
                AddObjectDetectionAsync(EnableObjectDetectionScenarioViewModel.ConfigurableCameras).CrashOnFaulted();
            }

            UpdatePropertyChanged();
        }
    }

    private bool ShouldConfigure()
    {
        // A null IsRuleEnabled or IsConfigurable counts as false. Nothing is configured while the
        // scenario view model is still loading.
        return RuleStateViewModel.IsRuleEnabled.GetValueOrDefault()
               && RuleStateViewModel.IsConfigurable.GetValueOrDefault()
               && !EnableObjectDetectionScenarioViewModel.IsLoading;
    }

    /// <summary>
    /// On success the object detection child reloads its configuration. On failure all messages are
    /// shown together, separated by blank lines.
    /// </summary>
    private async Task AddObjectDetectionAsync(IReadOnlyList<CameraRecordModel> camerasToConfigure)
    {
        var (addSucceeded, failMessages) = await EnableObjectDetectionScenarioViewModel.AddObjectDetectionAsync(camerasToConfigure);

        if (addSucceeded)
        {
            ObjectDetectionSettingsViewModel.SetConfigurationAsync().CrashOnFaulted();
            Log.Info("Object detection successfully configured");
        }
        else
        {
            viewService.ShowMessageBox(string.Join("\n\n", failMessages), Resources.EnableObjectDetectionScenarioTitle);
        }
    }

    private void ScheduleSettingViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ScheduleSettingViewModel.SelectedSchedule))
        {
            ListenSelectedScheduleChanged();
        }
    }

    private ScheduleModel? previousSchedule;

    /// <summary>
    /// Detaches from the previously selected schedule and attaches to the current one, so only the
    /// selected instance is observed and handlers never pile up. previousSchedule records which
    /// instance holds the subscription.
    /// </summary>
    private void ListenSelectedScheduleChanged()
    {
        if (previousSchedule is not null)
        {
            previousSchedule.PropertyChanged -= SelectedScheduleOnPropertyChanged;
        }

        var currentSchedule = ScheduleSettingViewModel.SelectedSchedule;

        if (currentSchedule is not null)
        {
            currentSchedule.PropertyChanged += SelectedScheduleOnPropertyChanged;
        }

        previousSchedule = currentSchedule;

        UpdatePropertyChanged();
    }

    private void SelectedScheduleOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only Id and ServerId matter, because those are the schedule fields the snapshot
        // compares.
        if (e.PropertyName == nameof(ScheduleModel.Id) || e.PropertyName == nameof(ScheduleModel.ServerId))
        {
            UpdatePropertyChanged();
        }
    }

    private void TriggerPeriodUpDownControlViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(TriggerPeriodUpDownControlViewModel.TriggerPeriod))
        {
            UpdatePropertyChanged();
        }
    }

    private void EventCategorySettingViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(EventCategorySettingViewModel.SelectedEventCategory))
        {
            ListenSelectedEventCategoryChanged();
        }
    }

    private EventCategoryModel? previousEventCategory;
    /// <summary>
    /// Same detach-and-attach pattern as ListenSelectedScheduleChanged, applied to the selected
    /// event category.
    /// </summary>
    private void ListenSelectedEventCategoryChanged()
    {
        if (previousEventCategory is not null)
        {
            previousEventCategory.PropertyChanged -= SelectedEventCategoryPropertyChanged;
        }

        var currentEventCategory = EventCategorySettingViewModel.SelectedEventCategory;

        if (currentEventCategory is not null)
        {
            currentEventCategory.PropertyChanged += SelectedEventCategoryPropertyChanged;
        }

        previousEventCategory = currentEventCategory;

        UpdatePropertyChanged();
    }

    private void SelectedEventCategoryPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(EventCategoryModel.Id) || e.PropertyName == nameof(EventCategoryModel.ServerId))
        {
            UpdatePropertyChanged();
        }
    }

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // A null or empty name means every property may have changed. SelectedProfile is not
        // declared in this class, so its changes are caught through this class's own
        // PropertyChanged event.
        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(SelectedProfile))
        {
            UpdatePropertyChanged();
        }
    }

    /// <summary>
    /// The single place where HasChanged is recomputed; every listener above ends here.
    /// </summary>
    private void UpdatePropertyChanged()
    {
        HasChanged = EvaluateHasChanged();
    }

    private bool EvaluateHasChanged()
    {
        // True when any tracked value differs from the snapshot. Nullable values compare equal
        // only when both are null or both have the same value, so an original null IsRaiseAlarm
        // changed to true counts as changed.
        return !(isRuleEnabledOriginal == RuleStateViewModel.IsRuleEnabled
                 && !(selectedProfileOriginal != SelectedProfile)
                 && prebufferTimeOriginal == PrebufferTime
                 && postbufferTimeOriginal == PostbufferTime
                 && postbufferTimeOriginal == PostbufferTime
                 && isRaiseAlarmOriginal == IsRaiseAlarm
                 && isMobileNotificationOriginal == IsMobileNotification
                 && triggerPeriodTimeOriginal == TriggerPeriodUpDownControlViewModel.TriggerPeriod
                 && !HasSelectedScheduleChanged()
                 && !HasSelectedEventCategoryChanged());
    }

    private bool HasSelectedScheduleChanged()
    {
        // A null selection compares as null Id and ServerId, so clearing a schedule that was
        // originally set counts as a change.
        return !(scheduleIdOriginal == ScheduleSettingViewModel.SelectedSchedule?.Id
               && scheduleServerIdOriginal == ScheduleSettingViewModel.SelectedSchedule?.ServerId);
    }

    private bool HasSelectedEventCategoryChanged()
    {
        // Uses the same Id and ServerId comparison as the schedule check, applied to the selected
        // event category.
        return !(eventCategoryIdOriginal == EventCategorySettingViewModel.SelectedEventCategory?.Id
                 && eventCategoryServerIdOriginal == EventCategorySettingViewModel.SelectedEventCategory?.ServerId);
    }
}
