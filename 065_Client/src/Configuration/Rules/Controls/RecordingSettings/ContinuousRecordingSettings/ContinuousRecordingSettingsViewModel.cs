/*
 * Tracks whether the continuous-recording settings differ from the values last loaded.
 * SetConfiguration fills the rule state, the average-bitrate child view model and the schedule
 * child view model from the camera models, then snapshots them into the *Original fields.
 * PropertyChanged handlers on the children, on the selected schedule and on this object each
 * recompute HasChanged by comparing current values against that snapshot.
 * ListenSelectedScheduleChanged moves the subscription from the previously selected schedule to
 * the new one, so at most one schedule is watched at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.Controls.AverageBitrate;
using Client.Configuration.Rules.Controls.ScheduleSetting;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ContinuousRecordingSettings;

public class ContinuousRecordingSettingsViewModel : RecordingSettingsViewModelBase
{
	/// <summary>
	/// Snapshot written by SetCurrentSettingsAsOriginalSettings; EvaluateHasChanged compares the
	/// live values against these fields.
	/// </summary>
	bool? isRuleEnabledOriginal;
	int? scheduleIdOriginal;
	ServerId? scheduleServerIdOriginal;
	string? selectedProfileOriginal;
	bool? isAverageBitrateEnabledOriginal;
	int averageBitrateStorageOriginal;
	/// <summary>
	/// Schedule whose PropertyChanged this object is subscribed to, kept so the handler can be
	/// detached when the selection moves.
	/// </summary>
	ScheduleModel? previousSchedule;

	public ContinuousRecordingSettingsViewModel(Func<ScheduleSettingViewModel> scheduleSettingViewModelProvider) : base(RecordingMethodType.Continuous)
	{
		RecordingMethodTitleEnableViewModel.Title = global::Client.Properties.Resources.Continuous;
		HasAdvancedSettings = false;

		AverageBitrateViewModel = new AverageBitrateViewModel();
		ScheduleSettingViewModel = scheduleSettingViewModelProvider();
		// Attaches to whatever schedule the provided view model already has selected. The
		// HasChanged value computed here is overwritten by the snapshot at the end of the
		// constructor.
		ListenSelectedScheduleChanged();

		RuleStateViewModel.PropertyChanged += RuleStateViewModelOnPropertyChanged;
		ScheduleSettingViewModel.PropertyChanged += ScheduleSettingViewModelOnPropertyChanged;
		AverageBitrateViewModel.PropertyChanged += AverageBitrateViewModelOnPropertyChanged;

		PropertyChanged += OnPropertyChanged;
		// Taken last, so every value set during construction counts as original and HasChanged
		// starts false.
		SetCurrentSettingsAsOriginalSettings();
	}

	/// <summary>
	/// Subscriptions are forwarded to the child view model, so the handler is stored there and not
	/// on this object.
	/// </summary>
	public event EventHandler? SchedulesUpdated
	{
		add => ScheduleSettingViewModel.SchedulesUpdated += value;
		remove => ScheduleSettingViewModel.SchedulesUpdated -= value;
	}

	public event EventHandler? AverageBitrateUpdated
	{
		add => AverageBitrateViewModel.AverageBitrateUpdated += value;
		remove => AverageBitrateViewModel.AverageBitrateUpdated -= value;
	}

	public ScheduleSettingViewModel ScheduleSettingViewModel { get; }
	public AverageBitrateViewModel AverageBitrateViewModel { get; }

	/// <summary>
	/// Raising PropertyChanged for this property reaches OnPropertyChanged, but that handler
	/// ignores the name HasChanged, so setting it does not recurse.
	/// </summary>
	public bool HasChanged
	{
		get => Get<bool>();
		private set => Set(value);
	}

	/// <summary>
	/// Exposes part of the change check, so callers can tell which setting differs from the
	/// snapshot.
	/// </summary>
	public bool SelectedProfileHasChanged => HasSelectedProfileChanged();

	public bool AverageBitrateHasChanged => HasAverageBitrateChanged();

	public void SetAverageBitrateWarning(IReadOnlyList<CameraRecordModel> cameraRecordModels)
	{
		AverageBitrateViewModel.SetAverageBitrateWarning(SelectedProfile, cameraRecordModels);
	}

	public override void SetConfiguration(IReadOnlyList<CameraRecordModel> cameraModels, IReadOnlyList<ScheduleModel> schedules)
	{
		base.SetConfiguration(cameraModels, schedules);
		// Set before the configurable check, so the snapshot also records the enabled state on the
		// non-configurable path.
		RuleStateViewModel.IsRuleEnabled = GetCommonIsEnabled();

		// Returns before schedules load, after taking a snapshot so the original values match
		// this load.
		if (RuleStateViewModel.IsConfigurable != true)
		{
			AverageBitrateViewModel.SetNotConfigurable();
			SetCurrentSettingsAsOriginalSettings();
			return;
		}

		// True if at least one camera supports average bitrate. For example, with three cameras
		// where only one supports it, the advanced settings are shown.
		HasAdvancedSettings = cameraModels.Any(RecordingMethodHelper.SupportsAverageBitrate);

		if (HasAdvancedSettings)
			AverageBitrateViewModel.SetConfigurable(SelectedProfile, cameraModels.ToList());
		else
			AverageBitrateViewModel.SetNotConfigurable();

		// One entry per camera rule for this recording method; the entry is null where the rule
		// itself is null.
		List<ScheduleModel?> scheduleModels = RecordingMethodHelper
			.GetRuleModels(cameraModels.Select((CameraRecordModel c) => c.RecordingInformation).ToList(), RecordingMethodType)
			.Select((RuleModel r) => r?.Schedule)
			.ToList();

		// The list is filled before the common schedule is chosen from it.
		ScheduleSettingViewModel.PopulateSchedules(schedules);
		ScheduleSettingViewModel.SelectedSchedule = ScheduleSettingViewModel.GetCommonSchedule(scheduleModels);

		// The snapshot is taken after all loading, so the values just loaded are not reported as
		// user changes.
		SetCurrentSettingsAsOriginalSettings();
    }

    private void SetCurrentSettingsAsOriginalSettings()
    {
        isRuleEnabledOriginal = RuleStateViewModel.IsRuleEnabled;
        selectedProfileOriginal = SelectedProfile;
        isAverageBitrateEnabledOriginal = AverageBitrateViewModel.AverageBitrateEnabled;
        averageBitrateStorageOriginal = AverageBitrateViewModel.AverageBitrateStorage;
        // The schedule is stored by Id and ServerId rather than by reference, so a different
        // instance with the same ids counts as unchanged.
        scheduleIdOriginal = ScheduleSettingViewModel.SelectedSchedule?.Id;
        scheduleServerIdOriginal = ScheduleSettingViewModel.SelectedSchedule?.ServerId;

        HasChanged = false;
    }

    private void UpdatePropertyChanged()
	{
		HasChanged = EvaluateHasChanged();
	}

	private bool EvaluateHasChanged()
	{
		return isRuleEnabledOriginal != RuleStateViewModel.IsRuleEnabled
			|| HasSelectedProfileChanged()
			|| HasAverageBitrateChanged()
			|| HasSelectedScheduleChanged();
	}

	private bool HasSelectedProfileChanged()
	{
		return selectedProfileOriginal != SelectedProfile;
	}

	private bool HasAverageBitrateChanged()
	{
		return isAverageBitrateEnabledOriginal != AverageBitrateViewModel.AverageBitrateEnabled
			|| averageBitrateStorageOriginal != AverageBitrateViewModel.AverageBitrateStorage;
    }

    /// <summary>
    /// Compares Id first, then ServerId. If the original ServerId was null, only a non-null current
    /// ServerId counts as changed. For example, original (5, null) against current (5, S) returns
    /// true.
    /// </summary>
    private bool HasSelectedScheduleChanged()
    {
        if (scheduleIdOriginal != ScheduleSettingViewModel.SelectedSchedule?.Id)
            return true;

        if (scheduleServerIdOriginal == null && ScheduleSettingViewModel.SelectedSchedule?.ServerId != null)
            return true;

        if (scheduleServerIdOriginal == null)
            return false;

        return scheduleServerIdOriginal != ScheduleSettingViewModel.SelectedSchedule?.ServerId;
    }

    private void RuleStateViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(RuleStateViewModel.IsRuleEnabled))
            UpdatePropertyChanged();
    }

    private void ScheduleSettingViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only a new selection needs re-subscribing; ListenSelectedScheduleChanged also recomputes
        // HasChanged.
        if (e.PropertyName == nameof(ScheduleSettingViewModel.SelectedSchedule))
            ListenSelectedScheduleChanged();
    }

    private void ListenSelectedScheduleChanged()
    {
        // Detaching first stops edits to a schedule that is no longer selected from still changing
        // HasChanged.
        if (previousSchedule is not null)
            previousSchedule.PropertyChanged -= SelectedScheduleOnPropertyChanged;

        var selectedSchedule = ScheduleSettingViewModel.SelectedSchedule;
        if (selectedSchedule is not null)
            selectedSchedule.PropertyChanged += SelectedScheduleOnPropertyChanged;

        previousSchedule = selectedSchedule;
        UpdatePropertyChanged();
    }

    private void SelectedScheduleOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only identity edits matter, because the snapshot stores only Id and ServerId.
        if (e.PropertyName == nameof(ScheduleModel.Id) || e.PropertyName == nameof(ScheduleModel.ServerId))
            UpdatePropertyChanged();
    }

    private void AverageBitrateViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(AverageBitrateViewModel.AverageBitrateEnabled)
            || e.PropertyName == nameof(AverageBitrateViewModel.AverageBitrateStorage))
            UpdatePropertyChanged();
    }

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		// An empty or null property name means all properties changed, so HasChanged is
		// re-evaluated.
		if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(SelectedProfile))
			UpdatePropertyChanged();
	}
}
