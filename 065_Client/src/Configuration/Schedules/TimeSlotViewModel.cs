/*
 * View model for one time slot of a schedule. It keeps the slot's time ranges and the timeline
 * cells drawn for them in step. Every change to TimeSlotModel.TimeRanges, whether add, edit,
 * remove or paste, is followed by UpdateAllTimelineCells, which rebuilds the cells from scratch.
 * Add and edit go through a TimeRangePickerDialog and change nothing unless it returns true.
 * Actions target either SelectedTimeRanges or HoveredTimeRanges. A static clipboard lets ranges be
 * copied from one slot instance and pasted into another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Schedules.Private;
using Client.Properties;
using JetBrains.Annotations;

namespace Client.Configuration.Schedules
{
    public class TimeSlotViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so every slot row shares the same column widths.
        /// </summary>
        public static double WeekDayColumnWidth { get; set; } = 100.0;

        public static double DateColumnWidth { get; set; } = 210.0;

        public static double TimelineColumnWidth { get; set; } = 625.0;

        /// <summary>
        /// Static and shared by all instances. It holds the copied instances themselves, and
        /// cloning happens only on paste.
        /// </summary>
        internal static readonly IList<TimeRangeModel> TimeRangeModelsClipboard = new List<TimeRangeModel>();
        private readonly IViewService viewService;
        private readonly Func<string, DayTimeSlotModel, IConcurrentObservableCollection<TimeSlotModel>, DatePickerDialogViewModel> datePickerDialogViewModelProvider;

        public ICommand AddTimeRangeCommand { get; }

        public ICommand EditTimeRangeCommand { get; }

        public ICommand RemoveTimeRangeCommand { get; }

        public ICommand CopyTimeRangesMenuCommand { get; }

        public ICommand PasteTimeRangesMenuCommand { get; }

        public ICommand EditTimeRangeMenuCommand { get; }

        public ICommand RemoveTimeRangeMenuCommand { get; }

        public ICommand RemoveDayScheduleMenuCommand { get; }

        public ICommand DoubleClickTimeRangeCommand { get; }

        public ICommand EditDateRangeCommand { get; }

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

        public ConcurrentObservableCollection<TimeRangeModel> SelectedTimeRanges
        {
            get => Get<ConcurrentObservableCollection<TimeRangeModel>>();
            set => Set(value);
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
            UpdateAllTimelineCells();
        }

        /// <summary>
        /// Clears and fully regenerates the cells from the current ranges. It expects
        /// AllTimelineCells to be set before OnLoaded first calls it.
        /// </summary>
        private void UpdateAllTimelineCells()
        {
            AllTimelineCells.Clear();
            AllTimelineCells.AddRange(
                TimeRangeHelper.CreateTimelineCells(TimeRangeHelper.CreateTimeRangeCells(TimeSlotModel.TimeRanges)));
        }

        private void CopyTimeRanges()
        {
            TimeRangeModelsClipboard.Clear();
            TimeRangeModelsClipboard.AsList().AddRange(TimeSlotModel.TimeRanges);
        }

        private void PasteTimeRanges()
        {
            // Paste replaces the slot's ranges rather than merging with them, so an empty
            // clipboard clears the slot. Cloning keeps the pasted ranges independent of the
            // source, and repeated pastes produce fresh objects.
            TimeSlotModel.TimeRanges.Clear();
            TimeSlotModel.TimeRanges.AddRange(TimeRangeModelsClipboard.Select(timeRange => (TimeRangeModel)timeRange.Clone()));
            UpdateAllTimelineCells();
        }

        private void AddTimeRange()
        {
            // The dialog starts with one blank range. Its OK stays disabled until every range is
            // valid.
            var timeRangePickerDialogViewModel = new TimeRangePickerDialogViewModel(Resources.AddTimeRange);
            var newTimeRangeModel = new TimeRangeModel();
            timeRangePickerDialogViewModel.TimeRanges.Add(newTimeRangeModel);
            if (viewService.ShowDialog<TimeRangePickerDialog>(this, timeRangePickerDialogViewModel) != true)
            {
                return;
            }

            // New ranges go through AddOrMergeTimeRanges instead of a plain add, so they are
            // combined with the existing ranges.
            TimeRangeHelper.AddOrMergeTimeRanges(TimeSlotModel.TimeRanges, timeRangePickerDialogViewModel.TimeRanges);
            UpdateAllTimelineCells();
        }

        private void EditTimeRange([NotNull] ConcurrentObservableCollection<TimeRangeModel> editTimeRangeModels)
        {
            var timeRangePickerDialogViewModel = new TimeRangePickerDialogViewModel(Resources.EditTimeRange);
            // The dialog edits clones, so cancelling leaves the originals untouched.
            timeRangePickerDialogViewModel.TimeRanges.AddRange(editTimeRangeModels
                .Select(tr => (TimeRangeModel)tr.Clone()));

            if (viewService.ShowDialog<TimeRangePickerDialog>(this, timeRangePickerDialogViewModel) != true)
            {
                return;
            }

            // The originals are removed before merging, so the edited ranges are merged only
            // against the ranges that remain.
            foreach (var timeRangeModel in editTimeRangeModels)
            {
                TimeSlotModel.TimeRanges.Remove(timeRangeModel);
            }

            // This runs after the loop on purpose. The argument may be SelectedTimeRanges itself,
            // and clearing it first would remove nothing.
            SelectedTimeRanges.Clear();

            TimeRangeHelper.AddOrMergeTimeRanges(TimeSlotModel.TimeRanges, timeRangePickerDialogViewModel.TimeRanges);
            UpdateAllTimelineCells();
        }

        private void RemoveTimeRange([NotNull] ConcurrentObservableCollection<TimeRangeModel> removeTimeRangeModels)
        {
            // As in EditTimeRange, the loop must finish before the selection is cleared, because
            // the argument may be that same collection.
            foreach (var removeTimeRangeModel in removeTimeRangeModels)
            {
                TimeSlotModel.TimeRanges.Remove(removeTimeRangeModel);
            }

            SelectedTimeRanges.Clear();
            UpdateAllTimelineCells();
        }

        private void DoubleClickTimeRange()
        {
            // A double-click on hovered ranges edits them; a double-click elsewhere adds a new
            // range.
            if (HoveredTimeRanges.Any())
            {
                EditTimeRange(HoveredTimeRanges);
            }
            else
            {
                AddTimeRange();
            }
        }

        private void EditDateRange()
        {
            // Only day time slots carry a date range, so other slot types ignore this command.
            if (TimeSlotModel is not DayTimeSlotModel dayTimeSlotModel)
            {
                return;
            }

            // The provider receives the title, this slot and the whole schedule's slot list. The
            // new dates are copied back only on OK, and timeline cells are not rebuilt because the
            // ranges do not change.
            var datePickerDialogViewModel = datePickerDialogViewModelProvider(Resources.EditDayRange, dayTimeSlotModel, ScheduleDetailViewModel.ScheduleModel.TimeSlots);
            if (viewService.ShowDialog<DatePickerDialog>(this, datePickerDialogViewModel) != true)
            {
                return;
            }

            dayTimeSlotModel.StartDate = datePickerDialogViewModel.StartDate;
            dayTimeSlotModel.EndDate = datePickerDialogViewModel.EndDate;
        }

        private void RemoveDayTimeSlot()
        {
            // Both the model and this view model are removed, which keeps the schedule's slot list
            // and its row list aligned.
            ScheduleDetailViewModel.ScheduleModel.TimeSlots.Remove(TimeSlotModel);
            ScheduleDetailViewModel.TimeSlotViewModels.Remove(this);
        }

        private void EditSelectedTimeRanges()
        {
            EditTimeRange(SelectedTimeRanges);
        }

        private void RemoveSelectedTimeRanges()
        {
            RemoveTimeRange(SelectedTimeRanges);
        }

        private void EditHoveredTimeRanges()
        {
            EditTimeRange(HoveredTimeRanges);
        }

        private void RemoveHoveredTimeRanges()
        {
            RemoveTimeRange(HoveredTimeRanges);
        }
    }
}
