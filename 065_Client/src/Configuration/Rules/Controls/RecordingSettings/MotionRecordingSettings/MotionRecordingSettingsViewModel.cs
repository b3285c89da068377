/*
 * Edits the motion-detection recording rule for a set of cameras. SetConfiguration keeps only
 * cameras that support motion detection, derives the values they share (buffers, trigger period,
 * alarm, notification, schedule, event category) and fills the child view models with them. It
 * then snapshots everything through SetCurrentSettingsAsOriginalSettings. Later edits reach
 * UpdatePropertyChanged, directly from setters or through PropertyChanged handlers, and HasChanged
 * is recomputed against that snapshot. Two lookups start without being awaited and are wrapped in
 * CrashOnFaulted: the selected camera's configuration page and the motion detection version check
 * that sets the upgrade flag.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.Controls.EventCategorySetting;
using Client.Configuration.Rules.Controls.ScheduleSetting;
using Client.Configuration.Rules.Controls.StreamProfile;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.EventCategories;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Schedules.Models;
using Client.Properties;
using JetBrains.Annotations;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Rules.Controls.RecordingSettings.MotionRecordingSettings;

// inside the namespace: the motion settings of Controls.MotionSettings, not the older Rules.MotionSettingsViewModel
using Client.Configuration.Rules.Controls.MotionSettings;

public class MotionRecordingSettingsViewModel : RecordingSettingsViewModelBase
{
    /// <summary>
    /// The page facade loads the configuration page for one camera; the configuration facade
    /// reports motion detection versions and upgradeable cameras.
    /// </summary>
    private readonly IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade;
    private readonly IMotionDetectionConfigurationFacade motionDetectionConfigurationFacade;

    /// <summary>
    /// Snapshot compared by EvaluateHasChanged. Schedule and event category are stored as id plus
    /// server id rather than object references, so reselecting a different instance with the same
    /// id and server id does not count as a change.
    /// </summary>
    private bool? isRuleEnabledOriginal;
    private int? scheduleIdOriginal;
    private ServerId? scheduleServerIdOriginal;
    private string selectedProfileOriginal;
    private int? eventCategoryIdOriginal;
    private ServerId? eventCategoryServerIdOriginal;
    private int prebufferTimeOriginal;
    private int postbufferTimeOriginal;
    private int triggerPeriodTimeOriginal;
    private bool? isRaiseAlarmOriginal;
    private bool? isMobileNotificationOriginal;

    /// <summary>
    /// The schedule and event category currently subscribed to, kept so their PropertyChanged
    /// handlers can be removed when the selection moves.
    /// </summary>
    private ScheduleModel previousSchedule;
    private EventCategoryModel previousEventCategory;

    [UsedImplicitly]
    public MotionRecordingSettingsViewModel(Func<ScheduleSettingViewModel> scheduleSettingViewModelProvider,
        Func<StreamProfileViewModel, MotionSettingsViewModel> motionRecordingSettingsViewModelProvider,
        Func<EventCategorySettingViewModel> eventCategoryViewModelProvider,
        IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade,
        IMotionDetectionConfigurationFacade motionDetectionConfigurationFacade)
        : base(RecordingMethodType.Motion)
    {
        this.motionDetectionConfigurationPageFacade = motionDetectionConfigurationPageFacade;
        this.motionDetectionConfigurationFacade = motionDetectionConfigurationFacade;

        // Created first because the property setters below read its TriggerPeriod.
        TriggerPeriodUpDownControlViewModel = new TriggerPeriodUpDownControlViewModel();
        // Each of these setters runs UpdatePropertyChanged before ScheduleSettingViewModel is
        // assigned. EvaluateHasChanged only reaches the schedule check if every earlier comparison
        // is equal, and the prebuffer comparison (snapshot still 0, value -1) stops it first, so
        // moving these lines below the child assignments changes nothing, but moving them above
        // this reset could.
        PrebufferTime = -1;
        PostbufferTime = -1;
        TriggerPeriodUpDownControlViewModel.TriggerPeriod = -1;
        IsRaiseAlarm = null;
        IsMobileNotification = null;

        RecordingMethodTitleEnableViewModel.Title = Resources.MotionDetection;

        HasAdvancedSettings = true;


        // Subscribes to whatever schedule the new child view model already has selected, because
        // its SelectedSchedule handler is attached only further down.
        ScheduleSettingViewModel = scheduleSettingViewModelProvider();
        ListenSelectedScheduleChanged();
        // The motion settings child receives the StreamProfileViewModel from the base class, so
        // both work on the same stream profile.
        MotionSettingsViewModel = motionRecordingSettingsViewModelProvider(StreamProfileViewModel);
        EventCategorySettingViewModel = eventCategoryViewModelProvider();
        ListenSelectedEventCategoryChanged();

        // The handlers attached here filter by property name and funnel into UpdatePropertyChanged
        // or the Listen methods.
        RuleStateViewModel.PropertyChanged += RuleStateViewModelOnPropertyChanged;
        ScheduleSettingViewModel.PropertyChanged += ScheduleSettingViewModelOnPropertyChanged;
        EventCategorySettingViewModel.PropertyChanged += EventCategorySettingViewModelPropertyChanged;

        PropertyChanged += OnPropertyChanged;
        TriggerPeriodUpDownControlViewModel.PropertyChanged += TriggerPeriodUpDownControlViewModelOnPropertyChanged;

        // Taken after all initial values are set, so a freshly built view model reports HasChanged
        // as false.
        SetCurrentSettingsAsOriginalSettings();
    }

    /// <summary>
    /// Forwards subscriptions straight to the schedule child, so handlers are stored there and not
    /// on this object.
    /// </summary>
    public event EventHandler SchedulesUpdated
    {
        add => ScheduleSettingViewModel.SchedulesUpdated += value;
        remove => ScheduleSettingViewModel.SchedulesUpdated -= value;
    }

    public MotionSettingsViewModel MotionSettingsViewModel { get; }

    public ScheduleSettingViewModel ScheduleSettingViewModel { get; }

    public TriggerPeriodUpDownControlViewModel TriggerPeriodUpDownControlViewModel { get; }

    public EventCategorySettingViewModel EventCategorySettingViewModel { get; }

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
    /// Mirrored into the motion settings child so both views agree.
    /// </summary>
    public bool ShowMotionSettings
    {
        get => Get<bool>();
        private set
        {
            Set(value);
            MotionSettingsViewModel.ShowMotionSettings = value;
        }
    }

    /// <summary>
    /// Reads back from the motion settings child, while the setter writes both the base and the
    /// child.
    /// </summary>
    protected override CameraRecordModel SelectedCamera
    {
        get => MotionSettingsViewModel.SelectedCamera;
        set
        {
            base.SelectedCamera = value;
            MotionSettingsViewModel.SelectedCamera = value;
        }
    }

    protected IReadOnlyList<CameraRecordModel> UpgradeableCameraModels
    {
        get => MotionSettingsViewModel.UpgradeableCameraModels;
        set => MotionSettingsViewModel.UpgradeableCameraModels = value;
    }

    /// <summary>
    /// Derives the common rule settings for the given cameras and resets the change snapshot.
    /// Empty, unsupported or unconfigurable input falls back to reset values instead of loaded
    /// ones.
    /// </summary>
    public override void SetConfiguration(IReadOnlyList<CameraRecordModel> cameraModels, IReadOnlyList<ScheduleModel> schedules)
    {
        // Only cameras with motion detection reach the base class and the rule helpers. The flags
        // below still look at the full input list.
        var cameraRecordModels = cameraModels
            .Where(c => c.Camera.Capabilities.HasMotionDetection)
            .ToList();

        base.SetConfiguration(cameraRecordModels, schedules);

        MotionSettingsViewModel.IsMultiConfigWithVmd = false;
        // Example: two capable cameras, one on Vmd4 and one not, set the flag. A single capable
        // camera never sets it, whatever its version.
        if (cameraModels.Any(c => c.MotionDetectionType != MotionDetectionVersionDto.Vmd4) && cameraRecordModels.Count > 1)
        {
            MotionSettingsViewModel.IsMultiConfigWithVmd = true;
        }

        // Example: three cameras and none on Vmd4 hide the settings. One camera shows them
        // whatever its version.
        if (cameraModels.Any(c => c.MotionDetectionType == MotionDetectionVersionDto.Vmd4) || cameraModels.Count == 1)
        {
            ShowMotionSettings = true;
        }
        else
        {
            ShowMotionSettings = false;
        }

        // With no capable cameras the rule is reset, the snapshot is taken and the method returns
        // early, so neither asynchronous lookup starts.
        if (cameraRecordModels.Count == 0)
        {
            RuleStateViewModel.IsRuleEnabled = false;
            RuleStateViewModel.IsConfigured = false;
            RecordingMethodTitleEnableViewModel.ShowMotionNotSupported = false;

            PrebufferTime = -1;
            PostbufferTime = -1;
            TriggerPeriodUpDownControlViewModel.TriggerPeriod = -1;

            IsRaiseAlarm = false;
            IsMobileNotification = false;

            MotionSettingsViewModel.IsMotionDetectionUpgradeable = false;

            SetCurrentSettingsAsOriginalSettings();

            return;
        }

        RuleStateViewModel.IsConfigured = true;

        // Warns when any camera in the full input was dropped for lacking motion detection.
        RecordingMethodTitleEnableViewModel.ShowMotionNotSupported = cameraModels.Any(c => !c.Camera.Capabilities.HasMotionDetection);
        RuleStateViewModel.IsRuleEnabled = GetCommonIsEnabled();

        // Not awaited. The call runs synchronously up to its first await and the rest of
        // SetConfiguration continues meanwhile.
        SetMotionDetectionConfigurationPageAsync(SelectedCamera)
            .CrashOnFaulted();

        // The lifted ! turns a null IsConfigurable into null, and ?? maps that to true. So both
        // false and null take the reset branch, and only true loads the rule values.
        if (!RuleStateViewModel.IsConfigurable ?? true)
        {
            PrebufferTime = -1;
            PostbufferTime = -1;
            TriggerPeriodUpDownControlViewModel.TriggerPeriod = -1;

            IsRaiseAlarm = false;
            IsMobileNotification = false;

            MotionSettingsViewModel.IsMotionDetectionUpgradeable = false;
        }
        else
        {
            // Yields one entry per camera, and entries may be null. Each action is that rule's
            // first RecordActionModel or null, so the helpers receive lists that can contain
            // nulls.
            var ruleModels = RecordingMethodHelper.GetRuleModels(cameraRecordModels.Select(c => c.RecordingInformation), RecordingMethodType).ToList();
            var actionModels = ruleModels.Select(r => r?.Actions?.FirstOrDefault(action => action is RecordActionModel) as RecordActionModel).ToList();
            var ruleSchedules = ruleModels.Select(r => r?.Schedule).ToList();

            PrebufferTime = RecordingMethodHelper.GetCommonPrebufferTime(actionModels);
            PostbufferTime = RecordingMethodHelper.GetCommonPostbufferTime(actionModels);
            TriggerPeriodUpDownControlViewModel.TriggerPeriod = RecordingMethodHelper.GetCommonTriggerPeriodTime<MotionDetectionTriggerModel>(ruleModels);

            IsRaiseAlarm = RecordingMethodHelper.GetCommonIsRaiseAlarmEnabled(ruleModels);
            IsMobileNotification = RecordingMethodHelper.GetCommonIsMobileNotificationEnabled(ruleModels);

            // Schedules are populated first so the common schedule can be selected from the filled
            // list.
            ScheduleSettingViewModel.PopulateSchedules(schedules);
            ScheduleSettingViewModel.SelectedSchedule = ScheduleSettingViewModel.GetCommonSchedule(ruleSchedules);

            // Server ids of cameras flagged IsStorageTelvonexRecorder are left out of the event
            // category choices.
            EventCategorySettingViewModel.SetConfiguration(cameraModels
                .Where(c => !c.RecordingInformation.IsStorageTelvonexRecorder)
                .Select(c => c.ServerId)
                .ToList());

            MotionSettingsViewModel.MotionDetectionCompatibleCameras = cameraRecordModels;
            // Runs after SetConfiguration on the category child, so the common category is chosen
            // from the choices just set.
            EventCategorySettingViewModel.SelectCommonEventCategory(actionModels);
        }

        // Snapshot taken after every loaded value is in place, so the loaded state counts as
        // unchanged.
        SetCurrentSettingsAsOriginalSettings();

        // Receives the full camera list, not the motion-capable subset.
        UpdateMotionDetectionVersionAsync(cameraModels)
            .CrashOnFaulted();
    }

    /// <summary>
    /// Loads the configuration page for one camera into the motion settings child. A null camera or
    /// camera id leaves the current page untouched.
    /// </summary>
    public async Task SetMotionDetectionConfigurationPageAsync(CameraRecordModel camera)
    {
        if (camera?.Camera?.Id is not { } cameraId)
        {
            return;
        }

        try
        {
            MotionSettingsViewModel.MotionDetectionConfigurationPage = await motionDetectionConfigurationPageFacade.GetOrDefaultAsync(camera.ServerId, cameraId);
        }
        catch (CommunicationException e)
        {
            // Only communication failures are logged here. Other exceptions fault the task, which
            // reaches the caller's CrashOnFaulted.
            Log.Warn(e);
        }
    }

    protected override bool OnValidate()
    {
        // The trigger period check runs only when the base validation passes.
        return base.OnValidate()
               && TriggerPeriodUpDownControlViewModel.Validate();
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
        // Set last, after every snapshot field holds the current value.
        HasChanged = false;
    }

    private void UpdatePropertyChanged()
    {
        HasChanged = EvaluateHasChanged();
    }

    private bool EvaluateHasChanged()
    {
        // True as soon as any single setting differs from the snapshot. The && chain stops at the
        // first difference, so the schedule and category checks run only when everything before
        // them matches.
        return !(isRuleEnabledOriginal == RuleStateViewModel.IsRuleEnabled
                 && selectedProfileOriginal == SelectedProfile
                 && prebufferTimeOriginal == PrebufferTime
                 && postbufferTimeOriginal == PostbufferTime
                 && isRaiseAlarmOriginal == IsRaiseAlarm
                 && isMobileNotificationOriginal == IsMobileNotification
                 && triggerPeriodTimeOriginal == TriggerPeriodUpDownControlViewModel.TriggerPeriod
                 && !HasSelectedScheduleChanged()
                 && !HasSelectedEventCategoryChanged());
    }

    /// <summary>
    /// Compares ids first, then server id presence, then server id values. Example: id 5 on server
    /// A against id 5 on server B returns true, and null against null on both sides returns false.
    /// </summary>
    private bool HasSelectedScheduleChanged()
    {
        if (scheduleIdOriginal != ScheduleSettingViewModel.SelectedSchedule?.Id)
        {
            return true;
        }

        var scheduleServerId = ScheduleSettingViewModel.SelectedSchedule?.ServerId;

        if (scheduleServerIdOriginal.HasValue != scheduleServerId.HasValue)
        {
            return true;
        }

        if (!scheduleServerIdOriginal.HasValue)
        {
            return false;
        }

        return scheduleServerIdOriginal != scheduleServerId;
    }

    /// <summary>
    /// Same steps as the schedule check, applied to the event category. The local variable name
    /// scheduleServerId here holds the category's server id.
    /// </summary>
    private bool HasSelectedEventCategoryChanged()
    {
        if (eventCategoryIdOriginal != EventCategorySettingViewModel.SelectedEventCategory?.Id)
        {
            return true;
        }

        var scheduleServerId = EventCategorySettingViewModel.SelectedEventCategory?.ServerId;

        if (eventCategoryServerIdOriginal.HasValue != scheduleServerId.HasValue)
        {
            return true;
        }

        if (!eventCategoryServerIdOriginal.HasValue)
        {
            return false;
        }

        return eventCategoryServerIdOriginal != scheduleServerId;
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // An empty name means all properties changed. HasChanged raises its own name, which does
        // not match, so recomputing it does not loop back here. The buffer, alarm and notification
        // setters call UpdatePropertyChanged directly, so only SelectedProfile needs handling
        // here.
        if (string.IsNullOrEmpty(e.PropertyName)
            || e.PropertyName == nameof(SelectedProfile))
        {
            UpdatePropertyChanged();
        }
    }

    private void TriggerPeriodUpDownControlViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Subscribed after the constructor's initial TriggerPeriod assignment, so that assignment
        // does not come through here.
        if (e.PropertyName == nameof(TriggerPeriodUpDownControlViewModel.TriggerPeriod))
        {
            UpdatePropertyChanged();
        }
    }

    private void RuleStateViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(RuleStateViewModel.IsRuleEnabled))
        {
            UpdatePropertyChanged();
        }
    }

    private void ScheduleSettingViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ScheduleSettingViewModel.SelectedSchedule))
        {
            // A new selection moves the subscription, and that call also recomputes HasChanged.
            ListenSelectedScheduleChanged();
        }
    }

    /// <summary>
    /// Keeps at most one schedule subscribed: the handler is removed from the previous model before
    /// being added to the new one. Without this, a model that is no longer selected could keep
    /// triggering updates, and the new one would go unobserved.
    /// </summary>
    private void ListenSelectedScheduleChanged()
    {
        if (previousSchedule is not null)
        {
            previousSchedule.PropertyChanged -= SelectedScheduleOnPropertyChanged;
        }

        var selectedSchedule = ScheduleSettingViewModel.SelectedSchedule;

        if (selectedSchedule is not null)
        {
            selectedSchedule.PropertyChanged += SelectedScheduleOnPropertyChanged;
        }

        previousSchedule = selectedSchedule;
        UpdatePropertyChanged();
    }

    private void SelectedScheduleOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Edits to the selected schedule's Id or ServerId count as a change even if the selection
        // itself stays the same.
        if (e.PropertyName == nameof(ScheduleModel.Id) || e.PropertyName == nameof(ScheduleModel.ServerId))
        {
            UpdatePropertyChanged();
        }
    }

    private void EventCategorySettingViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(EventCategorySettingViewModel.SelectedEventCategory))
        {
            ListenSelectedEventCategoryChanged();
        }
    }

    /// <summary>
    /// Mirrors ListenSelectedScheduleChanged for the event category, keeping exactly the current
    /// selection subscribed.
    /// </summary>
    private void ListenSelectedEventCategoryChanged()
    {
        if (previousEventCategory is not null)
        {
            previousEventCategory.PropertyChanged -= SelectedEventCategoryPropertyChanged;
        }

        var selectedEventCategory = EventCategorySettingViewModel.SelectedEventCategory;

        if (selectedEventCategory is not null)
        {
            selectedEventCategory.PropertyChanged += SelectedEventCategoryPropertyChanged;
        }

        previousEventCategory = selectedEventCategory;
        UpdatePropertyChanged();
    }

    private void SelectedEventCategoryPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(EventCategoryModel.Id) || e.PropertyName == nameof(EventCategoryModel.ServerId))
        {
            UpdatePropertyChanged();
        }
    }

    /// <summary>
    /// Sets the upgrade flag for the motion settings child. Cameras with an id are queried for
    /// their motion detection version, the Vmd4 ones are asked which are upgradeable, and the
    /// answer is mapped back to camera models.
    /// </summary>
    private async Task UpdateMotionDetectionVersionAsync([NotNull] IReadOnlyList<CameraRecordModel> cameraModels)
    {
        // Starts false, so the finally block clears the flag when a call throws.
        var isMotionDetectionUpgradeable = false;

        try
        {
            // Cameras without an id are skipped, so they can neither be queried nor listed as
            // upgradeable.
            var cameraIds = cameraModels
                .Where(m => m.Camera.Id is not null)
                .Select(m => new CameraIdDto(m.Camera.ServerId, m.Camera.Id.Value))
                .ToList();

            var motionDetectionVersions = await motionDetectionConfigurationFacade.GetMotionDetectionVersionAsync(cameraIds);
            // Each result is a pair of camera id (Item1) and version (Item2). Only Vmd4 cameras
            // are passed on for the upgrade query.
            var vmd4CameraIds = motionDetectionVersions
                .Where(c => c.Item2 == MotionDetectionVersionDto.Vmd4)
                .Convert(x => x.Item1);

            var upgradeableCameras = await motionDetectionConfigurationFacade.GetUpgradableCamerasAsync(vmd4CameraIds);

            if (upgradeableCameras.Any())
            {
                // Camera models are matched by building a CameraIdDto from each model's server id
                // and camera id.
                UpgradeableCameraModels = cameraModels.Where(m => m.Camera.Id is not null && upgradeableCameras.Contains(new CameraIdDto(m.Camera.ServerId, m.Camera.Id.Value))).ToList();
                isMotionDetectionUpgradeable = true;
            }
            else
            {
                // An empty list replaces any earlier result, so cameras from a previous
                // configuration are not kept.
                UpgradeableCameraModels = new List<CameraRecordModel>();
            }
        }
        catch (Exception e)
        {
            // Every exception is logged and swallowed here, so this task does not fault and
            // CrashOnFaulted at the caller never triggers.
            Log.Warn("Unable to load motion detection version: {0}", e);
        }
        finally
        {
            // Runs on success and failure alike, so the flag always ends up matching this call's
            // result.
            MotionSettingsViewModel.IsMotionDetectionUpgradeable = isMotionDetectionUpgradeable;
        }
    }
}
