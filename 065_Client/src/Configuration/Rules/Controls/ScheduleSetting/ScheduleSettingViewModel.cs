/*
 * Drives a schedule picker and its add/edit actions. Callers pass the full schedule list to
 * UpdateScheduleList or PopulateSchedules, which rebuild Schedules as main schedules, then the
 * Always schedule, then the null entry, and restore the selection by Id and ServerId. Adding or
 * editing opens the schedule editor dialog, saves through the schedule service, reloads from the
 * known servers, reselects the saved schedule, then raises SchedulesUpdated. allDbSchedules keeps
 * the unfiltered list, so override schedules, which Schedules omits, can still be handed to the
 * editor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.Controls.RecordingSettings;
using Client.Configuration.Schedules;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Schedules.UI;
using Client.Configuration.Schedules.UI.ScheduleDetails;
using ScheduleDetailViewModel = Client.Configuration.Schedules.UI.ScheduleDetails.ScheduleDetailViewModel;
using Client.Configuration.Rules.Scheduling.UI;
using Client.Properties;
using JetBrains.Annotations;

namespace Client.Configuration.Rules.Controls.ScheduleSetting;

public class ScheduleSettingViewModel : ViewModelBase
{
    private readonly Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> scheduleDetailViewModelProvider;
    private readonly Func<ScheduleDetailViewModel, ScheduleEditorDialogViewModel> scheduleEditorDialogViewModelProvider;
    private readonly IScheduleService scheduleService;
    private readonly IViewService viewService;
    private readonly List<NewScheduleMenuItem> newScheduleMenuItems = [];
    /// <summary>
    /// Unfiltered copy of the last list given to PopulateSchedules, and the only source of override
    /// schedules for the editor.
    /// </summary>
    private IList<ScheduleModel> allDbSchedules = [];

    [UsedImplicitly]
    public ScheduleSettingViewModel(Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> scheduleDetailViewModelProvider, Func<ScheduleDetailViewModel, ScheduleEditorDialogViewModel> scheduleEditorDialogViewModelProvider, IScheduleService scheduleService, IViewService viewService)
    {
        Schedules = new ConcurrentObservableCollection<ScheduleModel>();
        SelectedSchedule = ScheduleModel.NullSchedule;
        EditScheduleCommand = new RelayCommandAsync(EditScheduleAsync, CanEditSchedule);
        AddWeekScheduleCommand = new RelayCommandAsync(() => AddScheduleAsync(TimeSlotType.Week), CanAddSchedule);
        AddDayScheduleCommand = new RelayCommandAsync(() => AddScheduleAsync(TimeSlotType.Day), CanAddSchedule);
        this.scheduleDetailViewModelProvider = scheduleDetailViewModelProvider;
        this.scheduleEditorDialogViewModelProvider = scheduleEditorDialogViewModelProvider;
        this.scheduleService = scheduleService;
        this.viewService = viewService;
        // Must run after the two add commands are assigned, because the menu items are built from
        // them.
        PopulateNewScheduleMenuItems();
    }

    public event EventHandler SchedulesUpdated;

    public IConcurrentObservableCollection<ScheduleModel> Schedules
    {
        get => Get<IConcurrentObservableCollection<ScheduleModel>>();
        private set => Set(value);
    }
    public ICommand EditScheduleCommand { get; }
    public ICommand AddWeekScheduleCommand { get; }
    public ICommand AddDayScheduleCommand { get; }

    public bool IsScheduleLoading
    {
        get => Get<bool>();
        set => Set(value);
    }

    public ScheduleModel SelectedSchedule
    {
        get => Get<ScheduleModel>();
        set => Set(value);
    }

    public ReadOnlyCollection<NewScheduleMenuItem> NewScheduleMenuItems => newScheduleMenuItems.AsReadOnly();

    public void UpdateScheduleList(IReadOnlyList<ScheduleModel> allSchedules)
    {
        // Identity is captured before repopulating, because PopulateSchedules replaces the list
        // items and the old object may no longer be in it.
        var oldScheduleId = SelectedSchedule?.Id;
        var oldScheduleServerId = SelectedSchedule?.ServerId;
        PopulateSchedules(allSchedules);

        // With no previous Id there is nothing to match, so the selection falls back to the null
        // entry.
        if (oldScheduleId == null)
        {
            SelectedSchedule = ScheduleModel.NullSchedule;
            return;
        }

        var newSchedule = Schedules.FirstOrDefault(s => s.Id == oldScheduleId && s.ServerId == oldScheduleServerId);
        SelectedSchedule = newSchedule ?? ScheduleModel.NullSchedule;
    }

    public void UpdateScheduleList(IReadOnlyList<ScheduleModel> allSchedules, IEnumerable<CameraRecordModel> selectedCameras, RecordingMethodType recordingMethodType)
    {
        PopulateSchedules(allSchedules);

        var recordingInformation = selectedCameras.Select(c => c.RecordingInformation);
        // Gives one entry per selected camera for this recording method. A null rule yields a null
        // schedule, which GetCommonSchedule handles.
        var scheduleModels = RecordingMethodHelper.GetRuleModels(recordingInformation, recordingMethodType).Select(r => r?.Schedule);
        var allSchedulesSelected = scheduleModels.ToList();

        SelectedSchedule = GetCommonSchedule(allSchedulesSelected);
    }

    public void PopulateSchedules(IReadOnlyList<ScheduleModel> allSchedules)
    {
        allDbSchedules = allSchedules.ToList();

        var schedules = new List<ScheduleModel>();
        // Order is kept: main schedules in input order, then at most one Always schedule, then the
        // null entry last.
        var mainSchedules = allSchedules.Where(s => s.ScheduleType == ScheduleType.Main).ToList();
        schedules.AddRange(mainSchedules);

        var alwaysSchedule = allSchedules.FirstOrDefault(s => s.ScheduleType is ScheduleType.Always);
        if (alwaysSchedule is not null)
        {
            // This renames the caller's model in place with the localized name, not a copy.
            alwaysSchedule.Name = Resources.Always;
            schedules.Add(alwaysSchedule);
        }

        schedules.Add(ScheduleModel.NullSchedule);

        // Observers see a clear followed by additions, not a single replace.
        Schedules.Clear();
        Schedules.AddRange(schedules);
    }

    /// <summary>
    /// Example: cameras on schedule A (Id 5, server S1) twice give A's entry from Schedules.
    /// Cameras on A and B give NullSchedule. All-Always entries give the listed Always entry even
    /// when their Ids differ. An empty list makes FirstOrDefault null and All true, so the result
    /// is NullSchedule.
    /// </summary>
    public ScheduleModel GetCommonSchedule(IList<ScheduleModel> schedules)
    {
        var schedule = schedules.FirstOrDefault();
        if (schedules.All(s => s?.ScheduleType is ScheduleType.Always) || schedules.All(s => s?.Id == schedule?.Id && s?.ServerId == schedule?.ServerId))
        {
            return GetCommonSchedule(schedule);
        }

        return ScheduleModel.NullSchedule;
    }

    private async Task AddScheduleAsync(TimeSlotType timeSlotType)
    {
        // Empty server ids are excluded. The new schedule targets the first remaining server, or
        // the default ServerId when none is listed.
        var serverIds = Schedules.Select(s => s.ServerId).Where(s => s != ServerId.Empty).Distinct().ToList();
        var initialServerId = serverIds.FirstOrDefault();
        var newSchedule = new ScheduleModel(null, initialServerId)
        {
            Name = SchedulesHelper.GetDefaultScheduleName(timeSlotType, ScheduleType.Main),
            ScheduleType = ScheduleType.Main,
            TimeSlotType = timeSlotType
        };
        SchedulesHelper.AddMissingWeekTimeSlots(newSchedule);

        var scheduleDetailViewModelParameters = CreateScheduleDetailViewModelParameters(newSchedule);
        var scheduleDetailViewModel = scheduleDetailViewModelProvider.Invoke(scheduleDetailViewModelParameters);
        var scheduleEditorDialogViewModel = scheduleEditorDialogViewModelProvider.Invoke(scheduleDetailViewModel);

        var showDialog = viewService.ShowDialog<ScheduleEditorDialog>(this, scheduleEditorDialogViewModel);
        // ShowDialog returns a nullable bool. Both false and null cancel, leave the list untouched
        // and raise no SchedulesUpdated.
        if (showDialog != true)
        {
            return;
        }

        // The dialog view model's model is saved, since it holds the user's edits.
        var addedSchedule = await scheduleService.AddAsync(this, initialServerId, scheduleEditorDialogViewModel.ScheduleDetailViewModel.ScheduleModel);
        if (addedSchedule is not null)
        {
            Log.Info($"Added schedule {addedSchedule.Name}");
            // Only the servers known before the add are reloaded.
            await UpdateSchedulesAsync(serverIds);

            SelectedSchedule = GetCommonSchedule(addedSchedule);
        }

        // This is raised whenever the dialog was accepted, even if AddAsync returned null.
        SchedulesUpdated?.Invoke(this, null);
    }

    private ScheduleDetailViewModelParameters CreateScheduleDetailViewModelParameters(ScheduleModel scheduleModel)
    {
        var overrides = allDbSchedules.Where(s => s.ScheduleType == ScheduleType.Override).ToList();
        return new ScheduleDetailViewModelParameters(false, true, scheduleModel, overrides);
    }

    private async Task EditScheduleAsync()
    {
        if (SelectedSchedule == null)
        {
            return;
        }

        // A clone is edited, so a cancelled dialog leaves the listed model unchanged.
        var schedule = (ScheduleModel)SelectedSchedule.Clone();

        var scheduleDetailViewModelParameters = CreateScheduleDetailViewModelParameters(schedule);
        var scheduleDetailViewModel = scheduleDetailViewModelProvider.Invoke(scheduleDetailViewModelParameters);
        var scheduleEditorDialogViewModel = scheduleEditorDialogViewModelProvider.Invoke(scheduleDetailViewModel);

        var showDialog = viewService.ShowDialog<ScheduleEditorDialog>(this, scheduleEditorDialogViewModel);
        if (showDialog != true)
        {
            return;
        }

        var editedSchedule = scheduleEditorDialogViewModel.ScheduleDetailViewModel.ScheduleModel;
        // Unlike adding, there is no check of the service result; the log and reload always
        // follow.
        await scheduleService.UpdateAsync(this, editedSchedule.ServerId, editedSchedule);
        Log.Info($"Edited schedule {editedSchedule.Name}");

        var serverIds = Schedules.Select(s => s.ServerId).Where(s => s != ServerId.Empty).Distinct();
        await UpdateSchedulesAsync(serverIds);

        // FirstOrDefault can yield null here. EditScheduleAsync and CanEditSchedule both check for
        // null.
        SelectedSchedule = Schedules.FirstOrDefault(s => s.Id == editedSchedule.Id && s.ServerId == editedSchedule.ServerId);
        SchedulesUpdated?.Invoke(this, null);
    }

    private async Task UpdateSchedulesAsync(IEnumerable<ServerId> serverIds)
    {
        //Get schedules from all servers
        IEnumerable<ScheduleModel> allSchedules;
        // On a non-fatal failure the list keeps its previous contents, and callers still reselect
        // against it.
        try
        {
            allSchedules = await scheduleService.GetAllSchedulesAsync(serverIds);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn("Failed to get schedules{0}", e);
            return;
        }

        PopulateSchedules(allSchedules.ToList());
    }

    private bool CanEditSchedule()
    {
        // Only Main schedules can be edited; the Always entry and other types cannot.
        return SelectedSchedule != null && SelectedSchedule.ScheduleType == ScheduleType.Main;
    }

    private bool CanAddSchedule()
    {
        // Counts distinct ServerId values across every listed entry, without the Empty filter used
        // by AddScheduleAsync. Adding stays enabled while there are fewer than three distinct
        // values.
        var numServers = Schedules.Select(s => s.ServerId).Distinct().Count();
        return numServers < 3;
    }

    /// <summary>
    /// This returns the instance held in Schedules, so the selection refers to a list item. Always
    /// is matched by type rather than Id, and any miss gives NullSchedule.
    /// </summary>
    private ScheduleModel GetCommonSchedule(ScheduleModel schedule) =>
        schedule is null
            ? ScheduleModel.NullSchedule
            : (schedule.ScheduleType == ScheduleType.Always
                   ? Schedules.FirstOrDefault(s => s.ScheduleType == ScheduleType.Always)
                   : Schedules.FirstOrDefault(s => s.Id == schedule.Id && s.ServerId == schedule.ServerId)) ??
              ScheduleModel.NullSchedule;

    private void PopulateNewScheduleMenuItems()
    {
        newScheduleMenuItems.Clear();
        // Clearing first means repeated calls do not duplicate items.
        newScheduleMenuItems.AddRange(SchedulesHelper.GetTimeSlotTypeItems(AddWeekScheduleCommand, AddDayScheduleCommand));
    }
}
