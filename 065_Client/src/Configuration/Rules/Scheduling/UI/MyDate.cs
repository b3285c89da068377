/*
 * Represents one cell of the calendar grid: a date with its row and column, whether it belongs to
 * the displayed month, whether an override schedule is set on it, and the timeslots to show.
 * Stored values go through the Notifier base's Get/Set. Number, ActualDate and IsSet are computed
 * from those values on each read, for binding.
 */
using System;
using System.Globalization;
using System.Windows;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Configuration.Rules.Scheduling.UI
{
    public class MyDate : Notifier
    {
        /// <summary>
        /// isSet is stored as HasValue, which drives IsSet.
        /// </summary>
        public MyDate(DateTime date, int column, int row, bool currentMonth, bool isSet)
        {
            Date = date;
            Column = column;
            Row = row;
            CurrentMonth = currentMonth;
            HasValue = isSet;
        }

        public DateTime Date
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        public int Row
        {
            get => Get<int>();
            set => Set(value);
        }

        public int Column
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool HasValue
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<RuleHandling.Data.Schedules.TimeslotModel> Timeslots
        {
            get => Get<IConcurrentObservableCollection<RuleHandling.Data.Schedules.TimeslotModel>>();
            set => Set(value);
        }

        /// <summary>
        /// Gives the day of the month as plain digits, independent of the user's culture.
        /// </summary>
        public string Number
        {
            get
            {
                return Date.Day.ToString(CultureInfo.InvariantCulture);
            }
        }

        public bool CurrentMonth
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Visible only when Date falls on today's day, month and year by the local clock; time of
        /// day is ignored.
        /// </summary>
        public Visibility ActualDate
        {
            get
            {
                if (Date.Day.Equals(DateTime.Now.Day))
                {
                    if (Date.Month.Equals(DateTime.Now.Month))
                    {
                        if (Date.Year.Equals(DateTime.Now.Year))
                        {
                            return Visibility.Visible;
                        }
                    }
                }
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Maps HasValue to Visible and otherwise to Hidden, which keeps the element's layout
        /// space.
        /// </summary>
        public Visibility IsSet
        {
            get
            {
                if (HasValue == true)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }
    }
}
