/*
 * Backs one timeline row of a schedule: it holds the row's TimeSlotModel and a derived list of
 * timeline cells for drawing, and it edits the slot's time ranges through a time range picker
 * dialog. Each change made here to TimeSlotModel.TimeRanges is followed by UpdateAllTimelineCells,
 * so the cells match the data. Dialog view models come from injected factories, and only a true
 * dialog result writes anything back. Copy and paste share one static clipboard across rows, and
 * deleting the day removes both the model and this row from the parent detail.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Schedules.Private;
using Client.Properties;

namespace Client.Configuration.Schedules.UI.ScheduleDetails.Timeline;

public class TimeSlotViewModel : ViewModelBase
{
    private readonly IDispatcherService dispatcherService;
    private readonly IViewService viewService;
    /// <summary>
    /// Takes a title, the day slot being edited and the schedule's full slot list, as passed in
    /// EditDateRange.
    /// </summary>
    private readonly Func<string, DayTimeSlotModel, IConcurrentObservableCollection<TimeSlotModel>, DatePickerDialogViewModel>
        datePickerDialogViewModelProvider;
    /// <summary>
    /// Takes a title and an edit flag, and is called anew for each add or edit.
    /// </summary>
    private readonly Func<string, bool, TimeRangePickerDialogViewModel> timeRangePickerDialogViewModelProvider;

    /// <summary>
    /// One row of the schedule detail: the slot it edits and the detail it belongs to come from the detail's
    /// provider. The edit, delete and click commands act on the ranges under the mouse (HoveredTimeRanges).
    /// </summary>
    public TimeSlotViewModel(
        IDispatcherService dispatcherService,
        IViewService viewService,
        Func<string, DayTimeSlotModel, IConcurrentObservableCollection<TimeSlotModel>, DatePickerDialogViewModel>
            datePickerDialogViewModelProvider,
        Func<string, bool, TimeRangePickerDialogViewModel> timeRangePickerDialogViewModelProvider,
        TimeSlotModel timeSlotModel,
        ScheduleDetailViewModel scheduleDetailViewModel)
    {
        this.dispatcherService = dispatcherService;
        this.viewService = viewService;
        this.datePickerDialogViewModelProvider = datePickerDialogViewModelProvider;
        this.timeRangePickerDialogViewModelProvider = timeRangePickerDialogViewModelProvider;
        TimeSlotModel = timeSlotModel;
        ScheduleDetailViewModel = scheduleDetailViewModel;
        HoveredTimeRanges = new ConcurrentObservableCollection<TimeRangeModel>();
        AllTimelineCells = new ConcurrentObservableCollection<TimelineCellModel>();

        // AddTimeRange needs a lambda because a method with optional parameters does not convert
        // to a parameterless delegate. The lambdas read HoveredTimeRanges when the command runs,
        // not when it is built.
        AddTimeRangeCommand = new RelayCommand(() => AddTimeRange());
        EditTimeRangeCommand = new RelayCommand(() => EditTimeRange(HoveredTimeRanges));
        CopyTimeRangesMenuCommand = new RelayCommand(CopyTimeRanges);
        PasteTimeRangesMenuCommand = new RelayCommand(PasteTimeRanges);
        EditTimeRangeMenuCommand = new RelayCommand(() => EditTimeRange(HoveredTimeRanges));
        DeleteTimeRangeMenuCommand = new RelayCommand(() => DeleteTimeRange(HoveredTimeRanges));
        DeleteDayScheduleCommand = new RelayCommand(DeleteDaySchedule);
        ClickTimeRangeCommand = new RelayCommand(() => ClickTimeRange(HoveredTimeRanges));
        DoubleClickTimeRangeCommand = new RelayCommand(DoubleClickTimeRange);
        EditDateRangeCommand = new RelayCommand(EditDateRange);
    }

    public static double WeekDayColumnWidth { get; } = 100.0;
    public static double DateColumnWidth    { get; } = 210.0;
    public static double TimelineColumnWidth { get; } = 625.0;

    /// <summary>
    /// Static, so ranges copied in one row can be pasted into any other row. It holds the slot's
    /// own range objects, and paste clones them.
    /// </summary>
    internal static readonly System.Collections.Generic.IList<TimeRangeModel> TimeRangeModelsClipboard =
        new System.Collections.Generic.List<TimeRangeModel>();

    public ICommand AddTimeRangeCommand { get; }

    public ICommand EditTimeRangeCommand        { get; }
    public ICommand CopyTimeRangesMenuCommand   { get; }
    public ICommand PasteTimeRangesMenuCommand  { get; }
    public ICommand EditTimeRangeMenuCommand    { get; }
    public ICommand DeleteTimeRangeMenuCommand  { get; }
    public ICommand DeleteDayScheduleCommand    { get; }
    public ICommand ClickTimeRangeCommand       { get; }
    public ICommand DoubleClickTimeRangeCommand { get; }
    public ICommand EditDateRangeCommand        { get; }

    public TimeSlotModel TimeSlotModel
    {
        get => Get<TimeSlotModel>();
        set => Set(value);
    }

    public ScheduleDetailViewModel ScheduleDetailViewModel
    {
        get => Get<ScheduleDetailViewModel>();
        private set => Set(value);
    }

    public ConcurrentObservableCollection<TimeRangeModel> HoveredTimeRanges
    {
        get => Get<ConcurrentObservableCollection<TimeRangeModel>>();
        set => Set(value);
    }

    public IConcurrentObservableCollection<TimelineCellModel> AllTimelineCells
    {
        get => Get<IConcurrentObservableCollection<TimelineCellModel>>();
        private set => Set(value);
    }

    public override void OnLoaded()
    {
        base.OnLoaded();

        // AllTimelineCells starts empty in the constructor and is first filled here.
        UpdateAllTimelineCells();
    }

    /// <summary>
    /// Turns the ranges into range cells and then into timeline cells. Clearing first stops old
    /// cells from piling up after each change.
    /// </summary>
    private void UpdateAllTimelineCells()
    {
        AllTimelineCells.Clear();
        AllTimelineCells.AddRange(
            TimeRangeHelper.CreateTimelineCells(
                TimeRangeHelper.CreateTimeRangeCells(TimeSlotModel.TimeRanges)));
    }

    /// <summary>
    /// Replaces the clipboard contents with this row's current range objects, not copies of them.
    /// </summary>
    private void CopyTimeRanges()
    {
        TimeRangeModelsClipboard.Clear();
        TimeRangeModelsClipboard.AsList()
            .AddRange(TimeSlotModel.TimeRanges);
    }

    /// <summary>
    /// Pastes clones, so rows filled from the same clipboard never share range objects and editing
    /// one row leaves the others unchanged. An empty clipboard clears the row.
    /// </summary>
    private void PasteTimeRanges()
    {
        TimeSlotModel.TimeRanges.Clear();
        TimeSlotModel.TimeRanges.AddRange(
            TimeRangeModelsClipboard.Select(timeRange => (TimeRangeModel)timeRange.Clone()));
        UpdateAllTimelineCells();
    }

    /// <summary>
    /// With no arguments, as from the Add command, both times are TimeSpan.Zero. After OK, the
    /// dialog's ranges are merged into the slot rather than simply appended.
    /// </summary>
    private void AddTimeRange(TimeSpan startTime = default, TimeSpan endTime = default)
    {
        var timeRangePickerDialogViewModel = timeRangePickerDialogViewModelProvider(Resources.AddTimeSlot, false);
        var newTimeRange = new TimeRangeModel
        {
            StartTime = startTime,
            EndTime   = endTime
        };
        timeRangePickerDialogViewModel.TimeRanges.Add(newTimeRange);
        var result = viewService.ShowDialog<TimeRangePickerDialog>(this, timeRangePickerDialogViewModel);
        // The result is a nullable bool, so false and null both count as not confirmed.
        if (result != true)
            return;
        TimeRangeHelper.AddOrMergeTimeRanges(TimeSlotModel.TimeRanges, timeRangePickerDialogViewModel.TimeRanges);
        UpdateAllTimelineCells();
    }

    /// <summary>
    /// The dialog works on clones, so cancelled edits never touch the slot. On OK the originals are
    /// removed first and the dialog's ranges are merged back. If the dialog returns an empty list,
    /// as after its delete, the selected ranges are simply removed.
    /// </summary>
    private void EditTimeRange(
        ConcurrentObservableCollection<TimeRangeModel> editTimeRangeModels)
    {
        var timeRangePickerDialogViewModel = timeRangePickerDialogViewModelProvider(Resources.EditTimeSlot, true);
        timeRangePickerDialogViewModel.TimeRanges.AddRange(editTimeRangeModels.Select(tr => (TimeRangeModel)tr.Clone()));
        var result = viewService.ShowDialog<TimeRangePickerDialog>(this, timeRangePickerDialogViewModel);
        if (result != true)
            return;
        foreach (var timeRange in editTimeRangeModels)
            TimeSlotModel.TimeRanges.Remove(timeRange);
        TimeRangeHelper.AddOrMergeTimeRanges(TimeSlotModel.TimeRanges, timeRangePickerDialogViewModel.TimeRanges);
        UpdateAllTimelineCells();
    }

    private void DeleteTimeRange(ConcurrentObservableCollection<TimeRangeModel> deleteTimeRangeModels)
    {
        // An empty selection removes nothing, but the cells are still rebuilt.
        foreach (var timeRange in deleteTimeRangeModels)
            TimeSlotModel.TimeRanges.Remove(timeRange);
        UpdateAllTimelineCells();
    }

    private void ClickTimeRange(ConcurrentObservableCollection<TimeRangeModel> hoveredTimeRanges)
    {
        EditTimeRange(hoveredTimeRanges);
    }

    private void DoubleClickTimeRange()
    {
        // The cell under the mouse supplies the new range's start and end. With no such cell, the
        // dialog opens with zero times.
        var timelineCell = AllTimelineCells.FirstOrDefault(x => x.IsMouseOver);
        if (timelineCell is null)
        {
            AddTimeRange();
            return;
        }

        AddTimeRange(timelineCell.StartTime, timelineCell.EndTime);
    }

    private void EditDateRange()
    {
        // Only day slots carry dates, so for any other slot kind this command does nothing.
        if (TimeSlotModel is not DayTimeSlotModel dayTimeSlotModel)
            return;
        var datePickerDialogViewModel =
            datePickerDialogViewModelProvider(Resources.EditDateRange, dayTimeSlotModel,
                ScheduleDetailViewModel.ScheduleModel.TimeSlots);
        var result = viewService.ShowDialog<DatePickerDialog>(this, datePickerDialogViewModel);
        if (result != true)
            return;
        // Dates are written back only after OK. The cells are not rebuilt here because they come
        // from time ranges alone.
        dayTimeSlotModel.StartDate = datePickerDialogViewModel.StartDate;
        dayTimeSlotModel.EndDate   = datePickerDialogViewModel.EndDate;
    }

    private void DeleteDaySchedule()
    {
        // The confirmation box is shown on the UI thread through the dispatcher, and any answer
        // other than Yes keeps the day.
        var result = dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(this,
            Resources.ConfirmDeleteDaySchedule, Resources.Schedules,
            System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning));
        if (result != System.Windows.MessageBoxResult.Yes)
            return;
        // Removes the slot from the schedule model and this row from the detail's rows, so the
        // data and the shown rows stay in step.
        ScheduleDetailViewModel.ScheduleModel.TimeSlots.Remove(TimeSlotModel);
        ScheduleDetailViewModel.TimeSlotViewModels.Remove(this);
    }
}
