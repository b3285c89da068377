/*
 * Draws one month as a fixed grid of 42 day cells, 6 rows by 7 columns, and reports selection
 * changes. The grid is rebuilt on load, on Clear, on month navigation and on an UpdateCalendar
 * call. Each rebuild replaces Dates with MyDate cells whose columns start at the current culture's
 * first day of the week, and leading and trailing cells come from the adjacent months. For each
 * cell, ScheduleConfiguration is read to mark days of the shown month that have an active override
 * and to attach that override's timeslots. Selecting cells raises CalendarSelectionUpdate, and
 * SelectedDates turns the list box selection into plain dates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;

namespace Client.Configuration.Rules.Scheduling.UI
{
    public partial class CalendarControl : UserControl
    {
        /// <summary>
        /// Raised on every list box selection change. The constructor subscribes an empty handler
        /// so that the Invoke in the selection handler never meets a null delegate.
        /// </summary>
        public event EventHandler CalendarSelectionUpdate;
        public static readonly DependencyProperty ScheduleConfigurationProperty = DependencyProperty.Register("ScheduleConfiguration", typeof(ScheduleConfigurationModel), typeof(CalendarControl));

        public ScheduleConfigurationModel ScheduleConfiguration
        {
            get => (ScheduleConfigurationModel)GetValue(ScheduleConfigurationProperty);

            set => SetValue(ScheduleConfigurationProperty, value);
        }

        public static readonly DependencyProperty DatesProperty = DependencyProperty.Register("Dates", typeof(ObservableCollection<MyDate>), typeof(CalendarControl));

        public ObservableCollection<MyDate> Dates
        {
            get => (ObservableCollection<MyDate>)GetValue(DatesProperty);

            set => SetValue(DatesProperty, value);
        }

        public static readonly DependencyProperty SetDatesProperty = DependencyProperty.Register("SetDates", typeof(ObservableCollection<DateTime>), typeof(CalendarControl));

        public ObservableCollection<DateTime> SetDates
        {
            get => (ObservableCollection<DateTime>)GetValue(SetDatesProperty);

            set => SetValue(SetDatesProperty, value);
        }

        /// <summary>
        /// The DateTime.Now default is taken once, when the property is registered, so the Loaded
        /// handler sets the current time again before the first build.
        /// </summary>
        public static readonly DependencyProperty CurrentDateProperty = DependencyProperty.Register("CurrentDate", typeof(DateTime), typeof(CalendarControl), new PropertyMetadata(DateTime.Now));

        public DateTime CurrentDate
        {
            get => (DateTime)GetValue(CurrentDateProperty);
            set => SetValue(CurrentDateProperty, value);
        }

        /// <summary>
        /// Builds a new list on each read from the list box's selected items, each of which must be
        /// a MyDate.
        /// </summary>
        public IList<DateTime> SelectedDates => ConvertMyDatesToDateTime(ListBoxDates.SelectedItems);

        public CalendarControl()
        {
            InitializeComponent();

            CalendarSelectionUpdate += (a, b) => { };
            FlowDirection = FlowDirection.LeftToRight;
        }

        ~CalendarControl()
        {
            CalendarSelectionUpdate -= (a, b) => { };
        }

        public void UpdateCalendar()
        {
            InitiateDates(CurrentDate);
        }

        /// <summary>
        /// Unselects everything before rebuilding the grid for the month in CurrentDate.
        /// </summary>
        public void Clear()
        {
            ListBoxDates.UnselectAll();
            UpdateCalendar();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CurrentDate = DateTime.Now;
            UpdateCalendar();
            SelectedDates.Clear();
        }

        [SuppressMessage("StyleCop", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Reviewed.")]
        private void ButtonPrevious_Clicked(object sender, RoutedEventArgs e)
        {
            // InitiateDates uses only the year and month of CurrentDate, so when AddMonths clamps
            // the day (31 March minus one month becomes the last day of February), the grid is
            // unaffected.
            CurrentDate = CurrentDate.AddMonths(-1);
            InitiateDates(CurrentDate);
        }

        [SuppressMessage("StyleCop", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Reviewed.")]
        private void ButtonNext_Clicked(object sender, RoutedEventArgs e)
        {
            CurrentDate = CurrentDate.AddMonths(1);
            InitiateDates(CurrentDate);
        }

        [SuppressMessage("StyleCop", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Reviewed.")]
        private void ListBoxDates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CalendarSelectionUpdate.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Always produces 42 cells. Row 0 holds lastDayOfWeek previous-month cells, then 7 minus
        /// lastDayOfWeek current-month cells. Rows 1 to 5 hold 35 cells that continue the month and
        /// fill the rest with next-month days.
        /// </summary>
        private void InitiateDates(DateTime currentTime)
        {
            // A new collection is assigned before filling, so bound views receive it through the
            // dependency property and then see each addition.
            Dates = new ObservableCollection<MyDate>();

            DateTime firstDay = new DateTime(currentTime.Year, currentTime.Month, 1);

            int firstDayOfWeek = 0;
            int lastDayOfWeek;
            int lastDayOfMonth = GetLastDayOfMonth(firstDay).Day;
            int lastDayOfPreviousMonth;
            CultureInfo currentCulture = CultureInfo.CurrentCulture;
            var firstDayOfWeekInCurrentCulture = currentCulture.DateTimeFormat.FirstDayOfWeek;

            // Maps the culture's first weekday to the number of columns Monday sits after it:
            // Monday first gives 0, Sunday first gives 1, Tuesday first gives 6.
            switch (firstDayOfWeekInCurrentCulture)
            {
                case DayOfWeek.Monday:
                    firstDayOfWeek = 0;
                    break;
                case DayOfWeek.Tuesday:
                    firstDayOfWeek = 6;
                    break;
                case DayOfWeek.Wednesday:
                    firstDayOfWeek = 5;
                    break;
                case DayOfWeek.Thursday:
                    firstDayOfWeek = 4;
                    break;
                case DayOfWeek.Friday:
                    firstDayOfWeek = 3;
                    break;
                case DayOfWeek.Saturday:
                    firstDayOfWeek = 2;
                    break;
                case DayOfWeek.Sunday:
                    firstDayOfWeek = 1;
                    break;
                default:
                    firstDayOfWeek = 0;
                    break;
            }

            // Adds how many days the month's first day falls after Monday; the modulo below turns
            // the sum into the column of day 1. Example: in a Sunday-first culture, a month
            // starting on Wednesday gives 1 + 2 = 3, so day 1 goes in column 3.
            switch (firstDay.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    lastDayOfWeek = firstDayOfWeek + 0;
                    break;
                case DayOfWeek.Tuesday:
                    lastDayOfWeek = firstDayOfWeek + 1;
                    break;
                case DayOfWeek.Wednesday:
                    lastDayOfWeek = firstDayOfWeek + 2;
                    break;
                case DayOfWeek.Thursday:
                    lastDayOfWeek = firstDayOfWeek + 3;
                    break;
                case DayOfWeek.Friday:
                    lastDayOfWeek = firstDayOfWeek + 4;
                    break;
                case DayOfWeek.Saturday:
                    lastDayOfWeek = firstDayOfWeek + 5;
                    break;
                case DayOfWeek.Sunday:
                    lastDayOfWeek = firstDayOfWeek + 6;
                    break;
                default:
                    lastDayOfWeek = 0;
                    break;
            }

            lastDayOfWeek %= 7;

            lastDayOfPreviousMonth = GetLastDayOfLastMonth(currentTime).Day;

            // Fills columns lastDayOfWeek-1 down to 0 with the previous month's last days, in
            // descending order. With day 1 in column 3 and a 30-day previous month, days 30, 29
            // and 28 go to columns 2, 1 and 0.
            for (int i = lastDayOfWeek; i > 0; i--)
            {
                int year = firstDay.Year;
                int month = firstDay.Month - 1;

                // January's predecessor is the last month of the prior year in the current
                // culture's calendar.
                if (month == 0)
                {
                    year = year - 1;
                    month = currentCulture.DateTimeFormat.Calendar.GetMonthsInYear(year);
                }

                // Adjacent-month cells are never marked as having an override, though SetTimeSlots
                // still attaches timeslots to them.
                MyDate date = new MyDate(new DateTime(year, month, lastDayOfPreviousMonth), i - 1, 0, false, false);
                SetTimeSlots(date);
                Dates.Add(date);
                lastDayOfPreviousMonth--;
            }

            int day = 1;

            // Row 0 continues from day 1's column through column 6; afterwards day holds the first
            // day not yet placed.
            for (int i = lastDayOfWeek; i < 7; i++)
            {
                DateTime temp = new DateTime(firstDay.Year, firstDay.Month, day);
                MyDate date = new MyDate(temp, i, 0, true, IsOverrideScheduleSet(temp));
                SetTimeSlots(date);
                Dates.Add(date);
                day++;
            }

            int lastDayOfNextMonth = 1;

            for (int i = 1; i < 6; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    // Once the month's last day is placed, the remaining cells take next-month
                    // days counted up from 1.
                    if (day <= lastDayOfMonth)
                    {
                        DateTime temp = new DateTime(firstDay.Year, firstDay.Month, day);
                        MyDate date = new MyDate(temp, j, i, true, IsOverrideScheduleSet(temp));
                        SetTimeSlots(date);
                        Dates.Add(date);
                        day++;
                    }
                    else
                    {
                        int year = firstDay.Year;
                        int month = firstDay.Month + 1;

                        // Moving past the last month of the year wraps to January of the next
                        // year.
                        if (month > currentCulture.DateTimeFormat.Calendar.GetMonthsInYear(year))
                        {
                            year = year + 1;
                            month = 1;
                        }

                        MyDate date = new MyDate(new DateTime(year, month, lastDayOfNextMonth), j, i, false, false);
                        SetTimeSlots(date);
                        Dates.Add(date);
                        lastDayOfNextMonth++;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves Timeslots unchanged (null on a new cell) when there is no configuration or no
        /// override is returned for that day. Otherwise the cell references the override's own
        /// timeslot collection rather than a copy.
        /// </summary>
        private void SetTimeSlots(MyDate date)
        {
            if (ScheduleConfiguration == null)
            {
                return;
            }

            OverrideScheduleModel overrideScheduleModel = ScheduleConfiguration.GetOverrideScheduleActiveAtDate(date.Date);

            if (overrideScheduleModel != null)
            {
                date.Timeslots = overrideScheduleModel.Timeslots;
            }
        }

        /// <summary>
        /// Takes the first of the month minus one day; for example, 1 March 2024 gives 29 February
        /// 2024.
        /// </summary>
        private static DateTime GetLastDayOfLastMonth(DateTime date)
        {
            var tempDate = new DateTime(date.Year, date.Month, 1);
            return tempDate.AddDays(-1);
        }

        /// <summary>
        /// Called with the first of a month: one month later is the first of the next month, and
        /// subtracting that day's number (1) gives the last day. Example: 1 February 2024 becomes 1
        /// March, then 29 February.
        /// </summary>
        private static DateTime GetLastDayOfMonth(DateTime date)
        {
            DateTime tempDate = date;
            tempDate = tempDate.AddMonths(1);
            tempDate = tempDate.AddDays(-tempDate.Day);
            return tempDate;
        }

        /// <summary>
        /// Returns true as soon as any override schedule in the configuration is active on that
        /// day, meaning the same date with at least one timeslot; returns false when there is no
        /// configuration.
        /// </summary>
        private bool IsOverrideScheduleSet(DateTime date)
        {
            if (ScheduleConfiguration != null)
            {
                foreach (OverrideScheduleModel overrideSchedule in ScheduleConfiguration.OverrideSchedules)
                {
                    if (overrideSchedule.IsActiveAt(date) == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Casts each selected item to MyDate and keeps only its Date.
        /// </summary>
        private static IList<DateTime> ConvertMyDatesToDateTime(IList selectedItems)
        {
            IList<DateTime> selectedDates = new List<DateTime>();
            foreach (MyDate date in selectedItems)
            {
                selectedDates.Add(date.Date);
            }
            return selectedDates;
        }
    }
}
