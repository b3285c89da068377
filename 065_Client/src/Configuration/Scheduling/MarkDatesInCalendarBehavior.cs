/*
 * Shows the days in DaysToMark as selected dates in a calendar. Each time the calendar's
 * visibility, selection, display date or display mode changes, SelectedDates is synced with the
 * marked days. Only dates in a window around the displayed month are changed: selected dates in
 * that window that are not marked are removed, and the marked ones are added. Dates outside the
 * window are left as they are.
 */
using Telvonex.UI.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Components.Controls;

namespace Client.Configuration.Scheduling
{
    public class MarkDatesInCalendarBehavior : BehaviorBase<CalendarExtended>
    {
        public static readonly DependencyProperty DaysToMarkProperty = DependencyProperty.Register("DaysToMark", typeof(IList<DayScheduleViewModel>), typeof(MarkDatesInCalendarBehavior));

        public IList<DayScheduleViewModel> DaysToMark
        {
            get => (IList<DayScheduleViewModel>)GetValue(DaysToMarkProperty);
            set => SetValue(DaysToMarkProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
            AssociatedObject.SelectedDatesChanged += OnSelectedDatesChanged;
            AssociatedObject.DisplayDateChanged += OnDisplayDateChanged;
            AssociatedObject.DisplayModeChanged += OnDisplayModeChanged;
            // Starts with an empty selection so only marked days appear as selected.
            AssociatedObject.SelectedDates.Clear();
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
            AssociatedObject.SelectedDatesChanged -= OnSelectedDatesChanged;
            AssociatedObject.DisplayDateChanged -= OnDisplayDateChanged;
            AssociatedObject.DisplayModeChanged -= OnDisplayModeChanged;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateBackground();
        }

        private void OnSelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateBackground();
        }

        private void OnDisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
        {
            UpdateBackground();
        }

        private void OnDisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            UpdateBackground();
        }

        private void UpdateBackground()
        {
            // The null check applies only when the behavior is not attached, because ?. turns the
            // DisplayDate into a nullable value.
            var displayDate = AssociatedObject?.DisplayDate;
            if (displayDate == null)
            {
                return;
            }

            var daysToUnmark = new List<DateTime>();
            // The window runs from 15 days before the 1st of the displayed month to 15 days after
            // the 28th. That is 58 dates, enough to cover the neighbouring-month days shown in
            // month view.
            var startUnmarkingDate = new DateTime(displayDate.Value.Year, displayDate.Value.Month, 1) - TimeSpan.FromDays(15);

            for (var date = startUnmarkingDate; date <= new DateTime(displayDate.Value.Year, displayDate.Value.Month, 28) + TimeSpan.FromDays(15); date += TimeSpan.FromDays(1))
            {
                daysToUnmark.Add(date);
            }

            // With no list bound, the selection is left unchanged.
            if (DaysToMark == null)
            {
                return;
            }
            // Dates are compared by their .Date, so a time part in ActiveDate does not stop a
            // match.
            var daysToMark = DaysToMark.Where(d => d != null && daysToUnmark.Contains(d.ActiveDate.Date)).ToList();
            var datesToRemove = AssociatedObject.SelectedDates
                .Where(s => daysToUnmark.Contains(s.Date) && !daysToMark.Any(m => m.ActiveDate.Date == s.Date))
                .ToList();
            foreach (var date in datesToRemove)
            {
                AssociatedObject.SelectedDates.Remove(date);
            }
            daysToMark.ForEach(d => AssociatedObject.SelectedDates.Add(d.ActiveDate));
        }
    }
}
