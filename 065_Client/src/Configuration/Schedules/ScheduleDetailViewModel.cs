/*
 * Presents one schedule's time slots as a list of child view models and lets the user add a dated
 * range. On construction it fills the list only for Main schedules. Day slots are sorted by start
 * date, then end date, and week slots by weekday. The injected factory wraps each slot and
 * receives this instance as its parent. Adding a range builds a slot for today and opens a
 * date-picker dialog over the schedule's own slot collection. On acceptance it appends the slot to
 * both the model and the list, keeping the two in step.
 */
using Client.Configuration.Schedules.Models;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Client.Configuration.Schedules
{
    public class ScheduleDetailViewModel : ViewModelBase
    {
        private readonly IViewService viewService;
        private readonly Func<TimeSlotModel, ScheduleDetailViewModel, TimeSlotViewModel> timeSlotViewModelProvider;
        private readonly Func<string, DayTimeSlotModel, IConcurrentObservableCollection<TimeSlotModel>, DatePickerDialogViewModel> 
            datePickerDialogViewModelProvider;

        public ScheduleDetailViewModel(IViewService viewService, ScheduleModel scheduleModel,
            Func<TimeSlotModel, ScheduleDetailViewModel, TimeSlotViewModel> timeSlotViewModelProvider,
            Func<string, DayTimeSlotModel, IConcurrentObservableCollection<TimeSlotModel>, DatePickerDialogViewModel> datePickerDialogViewModelProvider)
        {
            this.viewService = viewService;
            ScheduleModel = scheduleModel;
            this.timeSlotViewModelProvider = timeSlotViewModelProvider;
            this.datePickerDialogViewModelProvider = datePickerDialogViewModelProvider;

            AddDateRangeCommand = new RelayCommand(AddDateRange);
            TimeSlotViewModels = new ConcurrentObservableCollection<TimeSlotViewModel>();

            InitializeTimeSlotViewModels();
        }

        public ICommand AddDateRangeCommand { get; }

        public ScheduleModel ScheduleModel
        {
            get { return Get<ScheduleModel>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// A null schedule, or any slot type other than Day or Week, yields an empty header.
        /// </summary>
        public string Header => ScheduleModel?.TimeSlotType switch
        {
            TimeSlotType.Day => Resources.DaySchedule,
            TimeSlotType.Week => Resources.EditScheduleView_WeekSchedule,
            _ => string.Empty,
        };

        public bool IsDaySchedule => ScheduleModel?.TimeSlotType is TimeSlotType.Day;

        public ConcurrentObservableCollection<TimeSlotViewModel> TimeSlotViewModels
        {
            get { return Get<ConcurrentObservableCollection<TimeSlotViewModel>>(); }
            set { Set(value); }
        }

        private void AddDateRange()
        {
            var now = DateTime.Today;
            var dayTimeSlot = new DayTimeSlotModel { StartDate = now, EndDate = now };

            var dialogViewModel = datePickerDialogViewModelProvider.Invoke(
                Resources.AddDateRange, dayTimeSlot, ScheduleModel.TimeSlots);

            // A null dialog result counts as cancelled, so nothing is added and the slot built
            // above is dropped.
            bool dialogAccepted = viewService.ShowDialog<DatePickerDialog>(this, dialogViewModel) ?? false;
            if (!dialogAccepted) return;

            // The dialog view model holds its own DateTime copies, so the chosen dates reach the
            // slot only here, after acceptance.
            dayTimeSlot.StartDate = dialogViewModel.StartDate;
            dayTimeSlot.EndDate = dialogViewModel.EndDate;

            // The model and view-model collections are each appended, so the new range shows at
            // the end of the list rather than in the sorted position used at load.
            ScheduleModel.TimeSlots.Add(dayTimeSlot);
            TimeSlotViewModels.Add(timeSlotViewModelProvider.Invoke(dayTimeSlot, this));
        }

        private void InitializeTimeSlotViewModels()
        {
            // Any other schedule type, or a null model, leaves the list empty.
            switch(ScheduleModel?.ScheduleType)
            {
                case ScheduleType.Main:
                    InitializeMainTimeSlotViewModels();
                    break;
            }
        }

        private void InitializeMainTimeSlotViewModels()
        {
            switch(ScheduleModel.TimeSlotType)
            {
                case TimeSlotType.Day:
                    InitializeDayTimeSlotViewModels();
                    break;

                case TimeSlotType.Week:
                    InitializeWeekTimeSlotViewModels();
                    break;
            }
        }

        private void InitializeDayTimeSlotViewModels()
        {
            var dayTimeSlotViewModels = ScheduleModel.TimeSlots
                .OfType<DayTimeSlotModel>().OrderBy(dts => dts.StartDate).ThenBy(dts => dts.EndDate)
                .Select(dayTimeSlotModel => timeSlotViewModelProvider.Invoke(dayTimeSlotModel, this))
                .ToList();

            TimeSlotViewModels.AddRange(dayTimeSlotViewModels);
        }

        private void InitializeWeekTimeSlotViewModels()
        {
            var weekTimeSlotViewModels = ScheduleModel.TimeSlots
                .OfType<WeekTimeSlotModel>().OrderBy(OrderByDayOfWeek)
                .Select(weekTimeSlotModel => timeSlotViewModelProvider.Invoke(weekTimeSlotModel, this))
                .ToList();

            TimeSlotViewModels.AddRange(weekTimeSlotViewModels);
        }

        /// <summary>
        /// Gives Sunday the value 7 instead of 0 when the current culture's week does not start on
        /// Sunday, so it sorts last; e.g. with Monday first, Monday through Saturday keep 1 to 6
        /// and Sunday follows Saturday. No other starting day shifts the order.
        /// </summary>
        private static int OrderByDayOfWeek(WeekTimeSlotModel weekTimeSlotModel)
        {
            return weekTimeSlotModel.DayOfWeek == DayOfWeek.Sunday && CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek != DayOfWeek.Sunday
                ? 7
                : (int)weekTimeSlotModel.DayOfWeek;
        }
    }
}
