/*
 * Backs the detail pane of one schedule: it builds a row view model for each time slot, lets the
 * user add day ranges through a date dialog, and manages the override schedules linked to the
 * schedule. Linking and unlinking only change ScheduleModel.Overrides in memory. Creating or
 * editing an override opens a dialog around a nested ScheduleDetailViewModel and, on OK, saves
 * through IScheduleService before the local lists are updated. AvailableOverrideSchedules is
 * recomputed on every read, so each change is announced by raising its property change, including
 * from the Overrides handler attached between load and unload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Schedules.UI.ScheduleDetails.Timeline;
using Client.Properties;

namespace Client.Configuration.Schedules.UI.ScheduleDetails;

// The timeline's row view model, not the older Schedules.TimeSlotViewModel of the enclosing namespace.
using TimeSlotViewModel = Client.Configuration.Schedules.UI.ScheduleDetails.Timeline.TimeSlotViewModel;

public class ScheduleDetailViewModel : ViewModelBase
{
    private readonly IScheduleService scheduleService;
    private readonly IViewService viewService;
    /// <summary>
    /// Factory for timeline rows; each row receives this view model as its owner.
    /// </summary>
    private readonly Func<TimeSlotModel, ScheduleDetailViewModel, TimeSlotViewModel> timeSlotViewModelProvider;
    private readonly Func<string, DayTimeSlotModel, IConcurrentObservableCollection<TimeSlotModel>, DatePickerDialogViewModel> datePickerDialogViewModelProvider;
    /// <summary>
    /// Builds a second instance of this same class for the dialog that creates or edits an override
    /// schedule.
    /// </summary>
    private readonly Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> overrideScheduleDetailViewModelProvider;
    private readonly Func<ScheduleDetailViewModel, string, OverrideScheduleEditorDialogViewModel> overrideScheduleEditorDialogViewModelProvider;

    public ScheduleDetailViewModel(IScheduleService scheduleService,
                                   IViewService viewService,
                                   ScheduleDetailViewModelParameters parameters,
                                   Func<TimeSlotModel, ScheduleDetailViewModel, TimeSlotViewModel> timeSlotViewModelProvider,
                                   Func<string, DayTimeSlotModel, IConcurrentObservableCollection<TimeSlotModel>, DatePickerDialogViewModel> datePickerDialogViewModelProvider,
                                   Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> overrideScheduleDetailViewModelProvider,
                                   Func<ScheduleDetailViewModel, string, OverrideScheduleEditorDialogViewModel> overrideScheduleEditorDialogViewModelProvider)
    {
        this.scheduleService = scheduleService;
        this.viewService = viewService;
        this.timeSlotViewModelProvider = timeSlotViewModelProvider;
        this.datePickerDialogViewModelProvider = datePickerDialogViewModelProvider;
        this.overrideScheduleDetailViewModelProvider = overrideScheduleDetailViewModelProvider;
        this.overrideScheduleEditorDialogViewModelProvider = overrideScheduleEditorDialogViewModelProvider;
        IsSchedulesConfigurationTab = parameters.IsSchedulesConfigurationTab;
        IsMainSchedulesTab = parameters.IsMainSchedulesTab;
        ScheduleModel = parameters.ScheduleModel;
        AllOverrideSchedules = parameters.AllOverrideSchedules;
        SelectedLinkedOverrides = new ObservableCollection<object>();
        TimeSlotViewModels = new ConcurrentObservableCollection<TimeSlotViewModel>();

        AddDateRangeCommand = new RelayCommand(AddDateRange);
        LinkOverrideScheduleCommand = new RelayCommand(LinkOverrideSchedule, CanLinkOverrideSchedule);
        RemoveLinkedOverridesCommand = new RelayCommand(RemoveLinkedOverrides);
        NewOverrideScheduleCommand = new RelayCommandAsync(NewOverrideScheduleAsync);
        EditOverrideScheduleCommand = new RelayCommandAsync(EditOverrideScheduleAsync, CanEditOverrideSchedule);

        // Must run last, because it reads ScheduleModel and fills TimeSlotViewModels, which are
        // both assigned above.
        InitializeTimeSlotViewModels();
    }

    public ICommand AddDateRangeCommand { get; }

    public ICommand LinkOverrideScheduleCommand { get; }

    public ICommand RemoveLinkedOverridesCommand { get; }

    public ICommand NewOverrideScheduleCommand { get; }

    public ICommand EditOverrideScheduleCommand { get; }

    public bool IsSchedulesConfigurationTab { get => Get<bool>(nameof(IsSchedulesConfigurationTab)); private set => Set(value, nameof(IsSchedulesConfigurationTab)); }

    public bool IsMainSchedulesTab { get => Get<bool>(nameof(IsMainSchedulesTab)); private set => Set(value, nameof(IsMainSchedulesTab)); }

    public ScheduleModel ScheduleModel { get => Get<ScheduleModel>(nameof(ScheduleModel)); private set => Set(value, nameof(ScheduleModel)); }

    public IList<ScheduleModel> AllOverrideSchedules { get; }

    public ObservableCollection<object> SelectedLinkedOverrides { get => Get<ObservableCollection<object>>(nameof(SelectedLinkedOverrides)); set => Set(value, nameof(SelectedLinkedOverrides)); }

    /// <summary>
    /// Example: with overrides A, B and C in AllOverrideSchedules and B linked, the result is A and
    /// C sorted by name. If ScheduleModel is null, linkedIds is null and null == false is false, so
    /// the list is empty rather than everything.
    /// </summary>
    public IReadOnlyList<ScheduleModel> AvailableOverrideSchedules
    {
        get
        {
            var linkedIds = ScheduleModel?.Overrides.Select(l => l.Id).ToHashSet();
            return AllOverrideSchedules.Where(sm => linkedIds?.Contains(sm.Id) == false).OrderBy(model => model.Name).ToList();
        }
    }

    public ScheduleModel SelectedOverrideSchedule { get => Get<ScheduleModel>(nameof(SelectedOverrideSchedule)); set => Set(value, nameof(SelectedOverrideSchedule)); }

    public string Header
    {
        get
        {
            // A null ScheduleModel falls through to the default case and gives an empty header.
            switch (ScheduleModel?.TimeSlotType)
            {
                case TimeSlotType.Day:
                    return Resources.DaySchedule;
                case TimeSlotType.Week:
                    return Resources.WeekSchedule;
                default:
                    return string.Empty;
            }
        }
    }

    public bool IsDaySchedule => ScheduleModel?.TimeSlotType == TimeSlotType.Day;

    public ConcurrentObservableCollection<TimeSlotViewModel> TimeSlotViewModels { get => Get<ConcurrentObservableCollection<TimeSlotViewModel>>(nameof(TimeSlotViewModels)); set => Set(value, nameof(TimeSlotViewModels)); }

    public override async Task OnLoadedAsync()
    {
        await base.OnLoadedAsync().ConfigureAwait(true);

        if (ScheduleModel is not null)
        {
            // This subscription is paired with the removal in OnUnloadedAsync, so repeated load
            // and unload cycles never stack handlers on the same Overrides collection.
            ScheduleModel.Overrides.CollectionChanged += OnLinkedOverridesCollectionChanged;
        }
    }

    public override async Task OnUnloadedAsync()
    {
        await base.OnUnloadedAsync().ConfigureAwait(true);

        if (ScheduleModel is not null)
        {
            ScheduleModel.Overrides.CollectionChanged -= OnLinkedOverridesCollectionChanged;
        }
    }

    private void OnLinkedOverridesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(AvailableOverrideSchedules));
    }

    /// <summary>
    /// The dialog gets ScheduleModel.TimeSlots so that its OK button stays disabled while the
    /// chosen range matches an existing day slot. This method assumes ScheduleModel is not null.
    /// </summary>
    private void AddDateRange()
    {
        var today = DateTime.Today;
        var dayTimeSlot = new DayTimeSlotModel
        {
            StartDate = today,
            EndDate = today,
        };

        var vm = datePickerDialogViewModelProvider(Resources.AddDateRange, dayTimeSlot, ScheduleModel.TimeSlots);
        var result = viewService.ShowDialog<DatePickerDialog>(this, vm);

        // Treats both false and null (the dialog closed without a choice) as a cancel, so nothing
        // is added.
        if (result != true)
        {
            return;
        }

        // The dialog works on its own date properties, so the chosen dates are copied back only
        // after OK.
        dayTimeSlot.StartDate = vm.StartDate;
        dayTimeSlot.EndDate = vm.EndDate;
        // The slot goes into both the model and the row list. The new row is appended at the end,
        // not placed in the sorted position used at initialization.
        ScheduleModel.TimeSlots.Add(dayTimeSlot);
        TimeSlotViewModels.Add(timeSlotViewModelProvider(dayTimeSlot, this));
    }

    private void LinkOverrideSchedule()
    {
        // The command can run only when CanLinkOverrideSchedule confirms that
        // SelectedOverrideSchedule is not null.
        ScheduleModel.Overrides.Add(new LinkedOverrideModel(SelectedOverrideSchedule.Id, SelectedOverrideSchedule.Name));
    }

    private void RemoveLinkedOverrides()
    {
        ScheduleModel.Overrides.RemoveAll(o => SelectedLinkedOverrides.Contains(o));
        // Cleared afterwards so the selection never keeps links that have just been removed.
        SelectedLinkedOverrides.Clear();
    }

    private async Task NewOverrideScheduleAsync()
    {
        // The new schedule has a null first constructor argument and the server id of the current
        // schedule. The nested view model edits this object directly while the dialog is open.
        var scheduleToAdd = new ScheduleModel(null, ScheduleModel.ServerId)
        {
            Name = SchedulesHelper.GetDefaultScheduleName(TimeSlotType.Day, ScheduleType.Override),
            ScheduleType = ScheduleType.Override,
            TimeSlotType = TimeSlotType.Day,
        };

        var overrideScheduleViewModel = overrideScheduleDetailViewModelProvider(CreateOverrideScheduleDetailViewModelParameters(scheduleToAdd));
        var overrideScheduleEditDialogViewModel = overrideScheduleEditorDialogViewModelProvider(overrideScheduleViewModel, Resources.NewOverrideSchedule);
        var result = viewService.ShowDialog<OverrideScheduleEditorDialog>(this, overrideScheduleEditDialogViewModel);
        if (result != true)
        {
            return;
        }

        // The schedule returned by AddAsync, not scheduleToAdd, is stored and linked. If the call
        // throws, nothing is added or linked locally.
        var addedOverrideSchedule = await scheduleService.AddAsync(this, ScheduleModel.ServerId, scheduleToAdd).ConfigureAwait(true);
        AllOverrideSchedules.Add(addedOverrideSchedule);

        var linkedOverrideModel = new LinkedOverrideModel(addedOverrideSchedule.Id, addedOverrideSchedule.Name);
        ScheduleModel.Overrides.Add(linkedOverrideModel);
        // Selecting the new link lets EditOverrideScheduleCommand act on it right away.
        SelectedLinkedOverrides.Add(linkedOverrideModel);

        // Needed because AllOverrideSchedules raises no change notification of its own.
        OnPropertyChanged(nameof(AvailableOverrideSchedules));
    }

    private async Task EditOverrideScheduleAsync()
    {
        // CanEditOverrideSchedule guarantees exactly one selected link whose id exists in
        // AllOverrideSchedules, so neither First call throws here.
        var selectedLinkedOverride = SelectedLinkedOverrides.Cast<LinkedOverrideModel>().First();
        var originalOverrideSchedule = AllOverrideSchedules.First(o => o.Id == selectedLinkedOverride.Id);
        // The dialog edits a clone, so a cancel or a failed UpdateAsync leaves the original
        // schedule unchanged.
        var editedOverrideSchedule = (ScheduleModel)originalOverrideSchedule.Clone();

        var overrideScheduleViewModel = overrideScheduleDetailViewModelProvider(CreateOverrideScheduleDetailViewModelParameters(editedOverrideSchedule));
        var overrideScheduleEditDialogViewModel = overrideScheduleEditorDialogViewModelProvider(overrideScheduleViewModel, Resources.EditOverrideSchedule);
        var result = viewService.ShowDialog<OverrideScheduleEditorDialog>(this, overrideScheduleEditDialogViewModel);
        if (result != true)
        {
            return;
        }

        await scheduleService.UpdateAsync(this, ScheduleModel.ServerId, editedOverrideSchedule).ConfigureAwait(true);
        // The edits are copied into the shared original only after the server update succeeds. The
        // link name is then refreshed because the link stores its own copy of the name.
        originalOverrideSchedule.Update(editedOverrideSchedule, null, true);
        selectedLinkedOverride.Name = editedOverrideSchedule.Name;

        OnPropertyChanged(nameof(AvailableOverrideSchedules));
    }

    private static ScheduleDetailViewModelParameters CreateOverrideScheduleDetailViewModelParameters(ScheduleModel scheduleToAdd)
    {
        // Both tab flags are false, and the fourth argument is null.
        return new ScheduleDetailViewModelParameters(false, false, scheduleToAdd, null);
    }

    private void InitializeTimeSlotViewModels()
    {
        // A null ScheduleModel or any other schedule type leaves TimeSlotViewModels empty.
        if (ScheduleModel?.ScheduleType is not (ScheduleType.Main or ScheduleType.Override))
        {
            return;
        }

        switch (ScheduleModel.TimeSlotType)
        {
            case TimeSlotType.Day:
                InitializeDayTimeSlotViewModels();
                break;
            case TimeSlotType.Week:
                InitializeWeekTimeSlotViewModels();
                break;
            default:
                // A TimeSlotType other than Day or Week fails construction.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void InitializeDayTimeSlotViewModels()
    {
        // Example: the ranges 3–5 May, 1–4 May and 1–2 May come out as 1–2 May, 1–4 May, 3–5 May.
        var timeSlotViewModels = ScheduleModel.TimeSlots
            .OfType<DayTimeSlotModel>()
            .OrderBy(dts => dts.StartDate)
            .ThenBy(dts => dts.EndDate)
            .Select(dayTimeSlotModel => timeSlotViewModelProvider(dayTimeSlotModel, this))
            .ToList();
        TimeSlotViewModels.AddRange(timeSlotViewModels);
    }

    private void InitializeWeekTimeSlotViewModels()
    {
        var timeSlotViewModels = ScheduleModel.TimeSlots
            .OfType<WeekTimeSlotModel>()
            .OrderBy(OrderByDayOfWeek)
            .Select(weekTimeSlotModel => timeSlotViewModelProvider(weekTimeSlotModel, this))
            .ToList();
        TimeSlotViewModels.AddRange(timeSlotViewModels);
    }

    /// <summary>
    /// Orders the time slots in the same order as the ItemsSource of the
    /// DatesOfWeekSelector. Note that the first day of week depends on culture info,
    /// so Sunday is placed last unless the culture starts the week on Sunday.
    /// </summary>
    private static int OrderByDayOfWeek(WeekTimeSlotModel weekTimeSlotModel)
    {
        // DayOfWeek runs from Sunday = 0 to Saturday = 6. In a Monday-first culture, Sunday maps
        // to 7, so the order becomes Monday (1) through Saturday (6) and then Sunday (7). In a
        // Sunday-first culture, Sunday keeps 0 and comes first.
        if (weekTimeSlotModel.DayOfWeek == DayOfWeek.Sunday
            && System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek != DayOfWeek.Sunday)
        {
            return 7;
        }

        return (int)weekTimeSlotModel.DayOfWeek;
    }

    private bool CanLinkOverrideSchedule() => SelectedOverrideSchedule is not null;

    /// <summary>
    /// Requires exactly one selected link whose id still exists in AllOverrideSchedules, which
    /// EditOverrideScheduleAsync relies on.
    /// </summary>
    private bool CanEditOverrideSchedule() => SelectedLinkedOverrides.Count == 1 && AllOverrideSchedules.Any(
        o => o.Id == ((LinkedOverrideModel)SelectedLinkedOverrides.First()).Id);
}
