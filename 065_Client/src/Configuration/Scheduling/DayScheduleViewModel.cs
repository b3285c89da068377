/*
 * Holds the state of one day in the schedule grid. The constructor builds every five-minute
 * TimeslotModel for the given day and creates an empty selection collection. It also records
 * whether the current culture starts the week on Sunday. All properties are stored through
 * ViewModelBase Get/Set, and setting ActiveDate also rewrites DayName.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;

namespace Client.Configuration.Scheduling
{
    public class DayScheduleViewModel : ViewModelBase
    {
        public DayScheduleViewModel(DayOfWeek? day)
        {
            // Read once at construction, so a later change of culture is not reflected.
            this.IsSundayFirst = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Sunday;

            // Typed as object so it can hold whatever items the bound view puts in its selection.
            this.SelectedTimeslots = new ObservableCollection<object>();
            this.AllTimeslots = new ConcurrentObservableCollection<TimeslotModel>();

            // 24 hours times 12 five-minute steps gives 288 slots, from 0:00 to 23:55, added in
            // time order.
            for (int hour = 0; hour < 24; hour++)
            {
                for (int minute = 0; minute < 60; minute += 5)
                {
                    // The nullable day is passed unchanged to every slot, so a null day yields
                    // slots with no weekday.
                    this.AllTimeslots.Add(new TimeslotModel(null, null, ServerId.Empty, hour, minute, TimeslotModel.MinuteIntervals.FiveMinutes, 300, day));
                }
            }
        }

        public string DayName
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        public DateTime ActiveDate
        {
            get { return this.Get<DateTime>(); }
            set
            {
                // DayName is overwritten with the date's short string before the date itself is
                // stored, so setting ActiveDate replaces any DayName set earlier.
                this.DayName = value.ToShortDateString();
                this.Set(value);
            }
        }

        public ObservableCollection<object> SelectedTimeslots
        {
            get { return this.Get<ObservableCollection<object>>(); }
            set { this.Set(value); }
        }

        public IConcurrentObservableCollection<TimeslotModel> AllTimeslots
        {
            get { return this.Get<IConcurrentObservableCollection<TimeslotModel>>(); }
            set { this.Set(value); }
        }

        public bool IsSundayFirst
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }
    }
}
