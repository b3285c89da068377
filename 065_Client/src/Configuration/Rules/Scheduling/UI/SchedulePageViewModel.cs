/*
 * Backs a rule's schedule page, where three radio flags pick an Always, Never or custom Main
 * schedule and write the choice into the rule's Schedule. Schedules are fetched per server from
 * the schedule service into allDbSchedules, and only the Main ones are exposed in Schedules, while
 * Always, Never and Override entries are looked up from the full list. OnLoaded syncs the flags
 * from the rule and subscribes to rule and service change events, which OnUnloaded removes, so
 * Rule must be set before the page loads. Add and edit open the schedule editor dialog, save
 * through the service on OK, then reload the list.
 */
namespace Client.Configuration.Rules.Scheduling.UI;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Rules.RuleHandling.UI;
using Client.Configuration.Schedules;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Schedules.UI;
using Client.Configuration.Schedules.UI.ScheduleDetails;
using ScheduleDetailViewModel = Client.Configuration.Schedules.UI.ScheduleDetails.ScheduleDetailViewModel;

internal class SchedulePageViewModel : ViewModelBase, ISchedulePageViewModel
{
    private readonly IViewService viewService;
    private readonly IScheduleService scheduleService;
    private readonly IServerInformationService serverInformationService;
    /// <summary>
    /// Factories that build a fresh detail view model and editor dialog view model for each add or
    /// edit.
    /// </summary>
    private readonly Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> scheduleDetailViewModelProvider;
    private readonly Func<ScheduleDetailViewModel, ScheduleEditorDialogViewModel> scheduleEditorDialogViewModelProvider;
    /// <summary>
    /// True while UpdateScheduleInternal rebuilds the list, so selections it makes are not copied
    /// into Rule.Schedule as if the user had chosen them.
    /// </summary>
    private bool isUpdatingSchedules;
    /// <summary>
    /// Last full server result, including Always, Never and Override entries; it starts empty, so
    /// every lookup returns null before the first load.
    /// </summary>
    private IList<ScheduleModel> allDbSchedules = [];

    public SchedulePageViewModel(IViewService viewService,
        IScheduleService scheduleService,
        IServerInformationService serverInformationService,
        Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> scheduleDetailViewModelProvider,
        Func<ScheduleDetailViewModel, ScheduleEditorDialogViewModel> scheduleEditorDialogViewModelProvider)
    {
        this.viewService = viewService;
        this.scheduleService = scheduleService;
        this.serverInformationService = serverInformationService;
        this.scheduleDetailViewModelProvider = scheduleDetailViewModelProvider;
        this.scheduleEditorDialogViewModelProvider = scheduleEditorDialogViewModelProvider;
        // Add and edit are enabled only while Custom is checked and the rule's server is
        // connected; with no rule the check uses ServerId.Empty, and edit also needs a selection.
        AddWeekScheduleCommand = new RelayCommandAsync(() => AddScheduleAsync(TimeSlotType.Week), () => IsCustomChecked && serverInformationService.IsConnected(Rule?.ServerId ?? ServerId.Empty));
        AddDayScheduleCommand = new RelayCommandAsync(() => AddScheduleAsync(TimeSlotType.Day), () => IsCustomChecked && serverInformationService.IsConnected(Rule?.ServerId ?? ServerId.Empty));
        EditScheduleCommand = new RelayCommandAsync(ExecuteEditScheduleAsync,
            () => IsCustomChecked && SelectedCustomSchedule is not null && serverInformationService.IsConnected(Rule?.ServerId ?? ServerId.Empty));

        Schedules = new ConcurrentObservableCollection<ScheduleModel>();
        NewScheduleMenuItems = new ConcurrentObservableCollection<NewScheduleMenuItem>();
        // Both add commands feed the new-schedule menu, one entry per time slot type.
        NewScheduleMenuItems.AddRange(SchedulesHelper.GetTimeSlotTypeItems(AddWeekScheduleCommand, AddDayScheduleCommand));
    }

    public ICommand EditScheduleCommand { get; }

    public ICommand AddWeekScheduleCommand { get; }

    public ICommand AddDayScheduleCommand { get; }

    public AggregatedRuleModel Rule
    {
        get => Get<AggregatedRuleModel>();
        set => Set(value);
    }

    public IConcurrentObservableCollection<ScheduleModel> Schedules
    {
        get => Get<IConcurrentObservableCollection<ScheduleModel>>();
        set => Set(value);
    }

    public IConcurrentObservableCollection<NewScheduleMenuItem> NewScheduleMenuItems
    {
        get => Get<IConcurrentObservableCollection<NewScheduleMenuItem>>();
        set => Set(value);
    }

    public ScheduleModel SelectedCustomSchedule
    {
        get => Get<ScheduleModel>();
        set
        {
            Set(value);

            // Selections made during a list reload are programmatic and must not overwrite the
            // rule's schedule.
            if (isUpdatingSchedules)
            {
                return;
            }

            // User has manually selected a new schedule
            Rule.Schedule = value;
        }
    }

    public bool IsShowingNever
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsOnlyAlwaysEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsAlwaysChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // Stores the Always entry from the last loaded list; if none was loaded, Rule.Schedule
            // becomes null.
            if (value)
            {
                Rule.Schedule = GetSchedule(ScheduleType.Always);
            }
        }
    }

    public bool IsNeverChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // Same as Always: the rule gets the loaded Never entry, or null if the list has none.
            if (value)
            {
                Rule.Schedule = GetSchedule(ScheduleType.Never);
            }
        }
    }

    public bool IsCustomChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // Tried in order: the rule's existing Main schedule, then an already selected Main
            // schedule, then the first listed Main schedule.
            if (value)
            {
                // Main schedule is already selected, only update the selection
                if (Rule.Schedule is not null && Rule.Schedule.ScheduleType == ScheduleType.Main)
                {
                    // Resolved by Id against the loaded list, so the selection is the list's
                    // instance, or null if that id is not loaded.
                    SelectedCustomSchedule = FindById(Rule.Schedule.Id);
                    return;
                }

                if (SelectedCustomSchedule is not null && SelectedCustomSchedule.ScheduleType == ScheduleType.Main)
                {
                    Rule.Schedule = SelectedCustomSchedule;
                    return;
                }

                // Goes through the setter, so outside a reload this also sets Rule.Schedule, to
                // null when Schedules is empty.
                SelectedCustomSchedule = Schedules.FirstOrDefault();
            }
        }
    }

    public override void OnLoaded()
    {
        base.OnLoaded();

        // Flags are synced before subscribing; Rule is dereferenced here and must not be null.
        UpdateInitialRadioButtonsStateAndSelection();

        Rule.PropertyChanged += Rule_PropertyChanged;
        scheduleService.ScheduleChanged += ScheduleService_ScheduleChanged;
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        // Removes exactly the two handlers added in OnLoaded.
        Rule.PropertyChanged -= Rule_PropertyChanged;
        scheduleService.ScheduleChanged -= ScheduleService_ScheduleChanged;
    }

    public async Task UpdateSchedulesAsync(ServerId serverId, CancellationToken ct)
    {
        // Uses the cancellation-token overload rather than the owner-window one used by the add
        // and edit paths, which suits the background reload in ScheduleService_ScheduleChanged.
        var schedules = await scheduleService.GetSchedulesAsync(serverId, ct);
        UpdateScheduleInternal(schedules);
    }

    /// <summary>
    /// Add new week or day schedule.
    /// </summary>
    private async Task AddScheduleAsync(TimeSlotType timeSlotType)
    {
        // The draft starts with a null id, the rule's server and a default name for its slot type.
        var scheduleModel = new ScheduleModel(null, Rule.ServerId)
        {
            Name = SchedulesHelper.GetDefaultScheduleName(timeSlotType, ScheduleType.Main),
            ScheduleType = ScheduleType.Main,
            TimeSlotType = timeSlotType,
        };

        // Add missing timeslots for Week
        SchedulesHelper.AddMissingWeekTimeSlots(scheduleModel);

        // The detail editor receives the draft plus the Override schedules from the last load.
        var scheduleDetailViewModel = scheduleDetailViewModelProvider.Invoke(CreateScheduleDetailViewModelParameters(scheduleModel));
        var scheduleEditorDialogViewModel = scheduleEditorDialogViewModelProvider.Invoke(scheduleDetailViewModel);

        // Show dialog to enter schedule details
        var owner = View.FindOwner();
        // Only a true result saves; false or null discards the draft.
        var dialogResult = viewService.ShowDialog<ScheduleEditorDialog>(owner, scheduleEditorDialogViewModel);

        // Add new schedule if OK was clicked
        if (dialogResult == true)
        {
            // The null-forgiving operator relies on ScheduleEditorDialogViewModel.OnOk returning
            // false while ScheduleModel is null.
            var schedule = await scheduleService.AddAsync(owner, Rule.ServerId, scheduleEditorDialogViewModel.ScheduleDetailViewModel.ScheduleModel!);

            // Add was successful
            if (schedule is not null)
            {
                Log.Info($"Added schedule {schedule.Name}");

                // A null result from AddAsync skips this, so nothing is reloaded or selected.
                await UpdateSchedulesWithProgressAsync(Rule.ServerId);
                // The new schedule is found by its server-assigned Id, and the setter, running
                // outside a reload, also makes it the rule's schedule.
                SelectedCustomSchedule = FindById(schedule.Id);
            }
        }
    }

    private async Task ExecuteEditScheduleAsync()
    {
        // The dialog edits a clone, a separate object from the listed schedule, which the reload
        // below replaces.
        Asserter.Requires(SelectedCustomSchedule is not null);

        var updatingSchedule = (ScheduleModel)SelectedCustomSchedule.Clone();
        var scheduleDetailViewModel = scheduleDetailViewModelProvider.Invoke(CreateScheduleDetailViewModelParameters(updatingSchedule));
        var scheduleEditorDialogViewModel = scheduleEditorDialogViewModelProvider.Invoke(scheduleDetailViewModel);
        var dialogResult = viewService.ShowDialog<ScheduleEditorDialog>(this, scheduleEditorDialogViewModel);

        if (dialogResult == true)
        {
            var owner = View.FindOwner();

            await scheduleService.UpdateAsync(owner, Rule.ServerId, scheduleEditorDialogViewModel.ScheduleDetailViewModel.ScheduleModel!);

            // After the reload, a rule whose schedule is Main gets it reselected by Id from the
            // fresh list.
            var schedules = await scheduleService.GetSchedulesAsync(owner, Rule.ServerId);
            UpdateScheduleInternal(schedules);
        }
    }

    // Do not call anything that calls subscribers of CommandSuggested because it will then invalidate MenuItem commands in ContextMenu
    // which will render the ContextMenu useless.
    private void UpdateScheduleInternal(IList<ScheduleModel> schedules)
    {
        // A null list leaves the list, the selection and the flags unchanged.
        if (schedules is null)
        {
            return;
        }

        isUpdatingSchedules = true;

        try
        {
            // For example, a result of Always, Never, two Main and one Override entries keeps all
            // five here, while Schedules shows the two Main ones.
            allDbSchedules = schedules.ToList();
            Schedules.Clear();
            Schedules.AddRange(schedules.Where(s => s.ScheduleType == ScheduleType.Main));

            // With no schedule on the rule, the checked flag decides the default; with none
            // checked, a custom selection is still made, but the rule stays unset.
            if (Rule.Schedule is null)
            {
                // Default schedule will be Always
                if (IsAlwaysChecked)
                {
                    Rule.Schedule = GetSchedule(ScheduleType.Always);
                }

                // If IsNeverChecked is true, but it doesn't exist
                else if (IsNeverChecked)
                {
                    Rule.Schedule = GetSchedule(ScheduleType.Never);
                }

                // Else select first custom schedule
                else
                {
                    // isUpdatingSchedules blocks the setter's write, so the rule receives this
                    // only through the explicit assignment below.
                    SelectedCustomSchedule = Schedules.FirstOrDefault();

                    if (IsCustomChecked)
                    {
                        Rule.Schedule = SelectedCustomSchedule;
                    }
                }
            }
            else if (Rule.Schedule.ScheduleType == ScheduleType.Main)
            {
                // Reselects by Id so the selection is the new list's instance, or null if that
                // schedule is no longer returned.
                SelectedCustomSchedule = FindById(Rule.Schedule.Id);
            }

            // Invalidate RequerySuggested events ONCE after updates
            // If done in subscriber to CommandSuggested, it can lead to viewmodels being re-created, which might be slow
            CommandManager.InvalidateRequerySuggested();
        }
        finally
        {
            // Reset in finally so a throwing step cannot leave the setter permanently suppressed.
            isUpdatingSchedules = false;
        }
    }

    private async Task UpdateSchedulesWithProgressAsync(ServerId serverId)
    {
        // Passes the owner window, unlike UpdateSchedulesAsync.
        var schedules = await scheduleService.GetSchedulesAsync(View.FindOwner(), serverId);
        UpdateScheduleInternal(schedules);
    }

    private ScheduleDetailViewModelParameters CreateScheduleDetailViewModelParameters(ScheduleModel scheduleModel)
    {
        // Collects whole Override schedule models from the last load, not names; the list is empty
        // until the first load.
        var customTimeSlotScheduleNames = allDbSchedules
            .Where(s => s.ScheduleType == ScheduleType.Override)
            .ToList();

        return new ScheduleDetailViewModelParameters(false, true, scheduleModel, customTimeSlotScheduleNames);
    }

    private void UpdateInitialRadioButtonsStateAndSelection()
    {
        // Set with a property name changes the flags without running their setters, so this sync
        // never writes back into Rule.Schedule; a null schedule clears all three.
        Set(Rule.Schedule?.ScheduleType == ScheduleType.Always, nameof(IsAlwaysChecked));
        Set(Rule.Schedule?.ScheduleType == ScheduleType.Never, nameof(IsNeverChecked));
        Set(Rule.Schedule?.ScheduleType == ScheduleType.Main, nameof(IsCustomChecked));

        if (Rule.Schedule?.ScheduleType == ScheduleType.Main)
        {
            // Goes through the setter, so outside a reload the found instance, or null if it is
            // not loaded, is assigned back to Rule.Schedule.
            SelectedCustomSchedule = FindById(Rule.Schedule.Id);
        }
    }

    private ScheduleModel? GetSchedule(ScheduleType scheduleType)
    {
        // The first match wins; the result is null if no loaded entry has that type.
        return allDbSchedules.FirstOrDefault(schedule => schedule.ScheduleType == scheduleType);
    }

    private ScheduleModel? FindById(int? id)
    {
        // Null if no loaded schedule has that id.
        return allDbSchedules.FirstOrDefault(i => i.Id == id);
    }

    private void ScheduleService_ScheduleChanged(object? sender, EventArgs e)
    {
        // With no server there is nothing to fetch, so the event is ignored.
        if (Rule.ServerId == ServerId.Empty)
        {
            return;
        }

        // Reloads off the event thread; non-fatal failures are only logged, and anything that
        // escapes the catch is left to CrashOnFaulted.
        Task.Run(async () =>
        {
            try
            {
                await UpdateSchedulesAsync(Rule.ServerId, CancellationToken.None);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to update schedules: {0}", ex.Message);
            }
        }).CrashOnFaulted();
    }

    private void Rule_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only changes to the rule's Schedule resync the radio flags and the selection.
        if (e.PropertyName != nameof(AggregatedRuleModel.Schedule))
        {
            return;
        }

        UpdateInitialRadioButtonsStateAndSelection();
    }
}
