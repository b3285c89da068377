/*
 * Holds the start and end dates edited in a date-picker dialog and keeps them ordered. It also
 * blocks confirmation when the chosen range already exists among the schedule's day slots. The
 * constructor copies both dates from the given slot without their time of day, into the bound
 * values and into display copies. Setting either bound pulls the other to match when they cross,
 * and updates that one's display copy as well.
 */
using System;
using System.Linq;
using Client.Configuration.Schedules.Models;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Configuration.Schedules
{
    public class DatePickerDialogViewModel : DialogViewModelBase
    {
        public DatePickerDialogViewModel(string title, DayTimeSlotModel dayTimeSlot, 
            IConcurrentObservableCollection<TimeSlotModel> allTimeSlots)
        {
            Title = title;
            AllTimeSlots = allTimeSlots;

            StartDate = dayTimeSlot.StartDate.Date;
            EndDate = dayTimeSlot.EndDate.Date;
            DisplayStartDate = dayTimeSlot.StartDate.Date;
            DisplayEndDate = dayTimeSlot.EndDate.Date;
        }

        public string Title
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public IConcurrentObservableCollection<TimeSlotModel> AllTimeSlots { get; }

        public DateTime StartDate
        {
            get { return Get<DateTime>(); }
            set { Set(value); ValidateEndDate(); }
        }

        public DateTime EndDate
        {
            get { return Get<DateTime>(); }
            set { Set(value); ValidateStartDate(); }
        }

        public DateTime DisplayStartDate
        {
            get { return Get<DateTime>(); }
            set { Set(value); }
        }

        public DateTime DisplayEndDate
        {
            get { return Get<DateTime>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The check runs against the live collection passed in, so a day slot whose start and end
        /// dates both equal the chosen ones disables OK; week slots are ignored.
        /// </summary>
        protected override bool OnOkCanExecute(object parameter)
        {
            return !AllTimeSlots.OfType<DayTimeSlotModel>().Any(slot => 
                slot.StartDate.Date == StartDate.Date && slot.EndDate.Date == EndDate.Date);
        }

        private void ValidateEndDate()
        {
            if (StartDate > EndDate)
            {
                // Assigning EndDate runs ValidateStartDate, which finds the dates equal and stops,
                // so the setters do not loop; e.g. StartDate set to the 5th while EndDate is the
                // 3rd leaves both on the 5th.
                EndDate = DisplayEndDate = StartDate;
            }
        }

        private void ValidateStartDate()
        {
            if (EndDate < StartDate)
            {
                StartDate = DisplayStartDate = EndDate;
            }
        }
    }
}
