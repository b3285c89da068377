/*
 * Tracks whether the manual-recording settings differ from the values last loaded. These settings
 * are the rule's enabled state, profile, prebuffer and postbuffer times, maximum duration,
 * bookmark flag and event category. SetConfiguration loads common values from the first
 * RecordActionModel of each camera's rule, or fixed values when there are no cameras or the rule
 * is not configurable, then snapshots everything into the *Original fields. Property setters,
 * child view model handlers and the selected event category's handler each recompute HasChanged
 * against that snapshot. ListenSelectedEventCategoryChanged keeps exactly one subscription, on the
 * current category.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.Controls.EventCategorySetting;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.EventCategories;
using Client.Configuration.Schedules.Models;
using Client.Properties;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ManualRecordingSettings;

public class ManualRecordingSettingsViewModel : RecordingSettingsViewModelBase
{
	bool? isRuleEnabledOriginal;
	int? eventCategoryIdOriginal;
	ServerId? eventCategoryServerIdOriginal;
	string? selectedProfileOriginal;
	int prebufferTimeOriginal;
	int postbufferTimeOriginal;
	double maxDurationMinutesOriginal;
	bool? createBookmarkOnRecordOriginal;
	/// <summary>
	/// Category whose PropertyChanged is subscribed, remembered so the handler can be removed when
	/// the selection changes.
	/// </summary>
	EventCategoryModel? previousEventCategory;

	public ManualRecordingSettingsViewModel(Func<EventCategorySettingViewModel> eventCategoryViewModelProvider) : base(RecordingMethodType.Manual)
	{
		// Starting values of -1 are what the first snapshot records.
		PrebufferTime = -1;
		PostbufferTime = -1;
		MaxDurationMinutes = -1;

		RecordingMethodTitleEnableViewModel.Title = Resources.Manual;
		HasAdvancedSettings = true;

		EventCategorySettingViewModel = eventCategoryViewModelProvider();
		EventCategorySettingViewModel.PropertyChanged += EventCategorySettingViewModelPropertyChanged;
		ListenSelectedEventCategoryChanged();

		RuleStateViewModel.PropertyChanged += RuleStateViewModelOnPropertyChanged;
		// The snapshot is taken before OnPropertyChanged is attached, so HasChanged starts false.
		SetCurrentSettingsAsOriginalSettings();

		PropertyChanged += OnPropertyChanged;
	}

	public EventCategorySettingViewModel EventCategorySettingViewModel { get; }

	public int PrebufferTime
	{
		get => Get<int>();
		// Each assignment, including those made during loading, recomputes HasChanged;
		// SetConfiguration resets it with a fresh snapshot at the end.
		set { Set(value); UpdatePropertyChanged(); }
	}

	public int PostbufferTime
	{
		get => Get<int>();
		set { Set(value); UpdatePropertyChanged(); }
	}

	public double MaxDurationMinutes
	{
		get => Get<double>();
		set { Set(value); UpdatePropertyChanged(); }
	}

	public bool? CreateBookmarkOnRecord
	{
		get => Get<bool?>();
		set { Set(value); UpdatePropertyChanged(); }
	}

	public bool HasChanged
	{
		get => Get<bool>();
		private set => Set(value);
	}

	public override void SetConfiguration(IReadOnlyList<CameraRecordModel> cameraModels, IReadOnlyList<ScheduleModel> schedules)
	{
		base.SetConfiguration(cameraModels, schedules);

		if (cameraModels.Count == 0)
		{
			// With no cameras, the rule is disabled and unconfigured, the buffers are -1 and the
			// duration is 0. The event category and bookmark flag are left as they were.
			RuleStateViewModel.IsRuleEnabled = false;
			RuleStateViewModel.IsConfigured = false;
			PrebufferTime = -1;
			PostbufferTime = -1;
			MaxDurationMinutes = 0;

			SetCurrentSettingsAsOriginalSettings();

			return;
		}

		RuleStateViewModel.IsConfigured = true;
		RuleStateViewModel.IsRuleEnabled = GetCommonIsEnabled();

		// A null IsConfigurable takes the else branch and loads the values, unlike an explicit
		// false.
		if (RuleStateViewModel.IsConfigurable == false)
		{
			PrebufferTime = -1;
			PostbufferTime = -1;
			MaxDurationMinutes = 0;
		}
		else
		{
			// For each camera rule, this takes the first action that is a RecordActionModel, or
			// null when the rule, its Actions or a matching action is missing.
			List<RecordActionModel> recordActionModels = RecordingMethodHelper
				.GetRuleModels(cameraModels.Select((CameraRecordModel c) => c.RecordingInformation).ToList(), RecordingMethodType)
				.Select((RuleModel r) => r?.Actions?.FirstOrDefault((ActionModel action) => action is RecordActionModel) as RecordActionModel)
				.ToList();

			// The helpers reduce the per-camera list to one value for each field.
			PrebufferTime = RecordingMethodHelper.GetCommonPrebufferTime(recordActionModels);
			PostbufferTime = RecordingMethodHelper.GetCommonPostbufferTime(recordActionModels);
			MaxDurationMinutes = RecordingMethodHelper.GetCommonMaxDurationMinutes(recordActionModels);

			// Event categories come only from cameras whose storage is not IsStorageTelvonexRecorder.
			EventCategorySettingViewModel.SetConfiguration((from c in cameraModels where !c.RecordingInformation.IsStorageTelvonexRecorder select c.ServerId).ToList());
			// Runs after the category list is configured, so the common category is chosen from
			// the servers just supplied.
			EventCategorySettingViewModel.SelectCommonEventCategory(recordActionModels);

			CreateBookmarkOnRecord = RecordingMethodHelper.GetCommonCreateBookmarkOnRecord(recordActionModels);
        }

		// Taken after loading, so the loaded values become the baseline.
		SetCurrentSettingsAsOriginalSettings();
	}

	/// <summary>
	/// Records the category by Id and ServerId, so replacing it with an equal-id instance is not a
	/// change.
	/// </summary>
	private void SetCurrentSettingsAsOriginalSettings()
	{
		isRuleEnabledOriginal = RuleStateViewModel.IsRuleEnabled;
		eventCategoryIdOriginal = EventCategorySettingViewModel.SelectedEventCategory?.Id;
		eventCategoryServerIdOriginal = EventCategorySettingViewModel.SelectedEventCategory?.ServerId;
		selectedProfileOriginal = SelectedProfile;
		prebufferTimeOriginal = PrebufferTime;
		postbufferTimeOriginal = PostbufferTime;
		maxDurationMinutesOriginal = MaxDurationMinutes;
		createBookmarkOnRecordOriginal = CreateBookmarkOnRecord;

		HasChanged = false;
    }

    private void RuleStateViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(RuleStateViewModel.IsRuleEnabled))
            UpdatePropertyChanged();
    }

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(SelectedProfile))
			UpdatePropertyChanged();
	}

	private void UpdatePropertyChanged()
	{
		HasChanged = EvaluateHasChanged();
	}

	/// <summary>
	/// MaxDurationMinutes is compared as a double with exact equality.
	/// </summary>
	private bool EvaluateHasChanged()
	{
		return isRuleEnabledOriginal != RuleStateViewModel.IsRuleEnabled
			|| selectedProfileOriginal != SelectedProfile
			|| prebufferTimeOriginal != PrebufferTime
			|| postbufferTimeOriginal != PostbufferTime
			|| maxDurationMinutesOriginal != MaxDurationMinutes
			|| createBookmarkOnRecordOriginal != CreateBookmarkOnRecord
			|| HasSelectedEventCategoryChanged();
	}

	/// <summary>
	/// Id first, then ServerId. A null original ServerId is unchanged only while the current one is
	/// also null; for example, (3, null) against (3, null) returns false.
	/// </summary>
	private bool HasSelectedEventCategoryChanged()
	{
		if (eventCategoryIdOriginal != EventCategorySettingViewModel.SelectedEventCategory?.Id)
			return true;

        if (eventCategoryServerIdOriginal == null && EventCategorySettingViewModel.SelectedEventCategory?.ServerId != null)
            return true;

        if (eventCategoryServerIdOriginal == null)
            return false;

        return eventCategoryServerIdOriginal != EventCategorySettingViewModel.SelectedEventCategory?.ServerId;
	}

    private void EventCategorySettingViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only a new selection requires moving the subscription; the listener also re-evaluates
        // HasChanged.
        if (e.PropertyName == nameof(EventCategorySettingViewModel.SelectedEventCategory))
            ListenSelectedEventCategoryChanged();
	}

    private void ListenSelectedEventCategoryChanged()
    {
        // Unsubscribing the old category first keeps its later edits from affecting HasChanged.
        if (previousEventCategory is not null)
            previousEventCategory.PropertyChanged -= SelectedEventCategoryPropertyChanged;

        var selectedEventCategory = EventCategorySettingViewModel.SelectedEventCategory;
        if (selectedEventCategory is not null)
            selectedEventCategory.PropertyChanged += SelectedEventCategoryPropertyChanged;

        previousEventCategory = selectedEventCategory;
        UpdatePropertyChanged();
    }

    private void SelectedEventCategoryPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only Id or ServerId edits can change the outcome of the category comparison.
        if (e.PropertyName == nameof(EventCategoryModel.Id) || e.PropertyName == nameof(EventCategoryModel.ServerId))
            UpdatePropertyChanged();
    }
}
