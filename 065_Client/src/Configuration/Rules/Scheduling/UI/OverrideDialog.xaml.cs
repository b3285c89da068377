using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using CA.Core;
using Client.Common.RenderWindow;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Properties;

namespace Client.Configuration.Rules.Scheduling.UI
{
    /// <summary>
    /// An override dialog.
    /// </summary>
    public partial class OverrideDialog : ChromeWindow
    {
        private readonly IViewService viewService;

        /// <summary>
        /// Initializes a new instance of the <see cref="OverrideDialog"/> class.
        /// </summary>
        public OverrideDialog()
        {
            InitializeComponent();

            this.viewService = ServiceLocator.Get<IViewService>();
        }

        /// <summary>
        /// Identifies the <see cref="BindingScheduleEditorProperty"/> dependency property
        /// </summary>
        public static readonly DependencyProperty BindingScheduleEditorProperty =
            DependencyProperty.Register("Schedule", typeof (ScheduleConfigurationModel), typeof (OverrideDialog));

        /// <summary>
        /// Identifies the <see cref="SelectedOverrideScheduleProperty"/> dependency property
        /// </summary>
        public static readonly DependencyProperty SelectedOverrideScheduleProperty =
            DependencyProperty.Register("SelectedOverrideSchedule", typeof(OverrideScheduleModel), typeof(OverrideDialog));

        /// <summary>
        /// The schedule.
        /// </summary>
        public ScheduleConfigurationModel Schedule
        {
            // The property is registered under the name "Schedule", so XAML bindings must use that
            // name rather than the field name.
            get { return (ScheduleConfigurationModel)GetValue(BindingScheduleEditorProperty); }
            set { SetValue(BindingScheduleEditorProperty, value); }
        }

        /// <summary>
        /// The selected override schedule.
        /// </summary>
        public OverrideScheduleModel SelectedOverrideSchedule
        {
            get { return (OverrideScheduleModel)GetValue(SelectedOverrideScheduleProperty); }
            set { SetValue(SelectedOverrideScheduleProperty, value); }
        }

        /// <summary>
        /// When the OK button is clicked, exits the dialog by returning true.
        /// </summary>
        /// <param name="sender"> The object where the event handler is attached.</param>
        /// <param name="e"> The event data.</param>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// When the selected dates change, update the selected schedule.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void OnCalendarSelectionUpdate(object sender, EventArgs e)
        {
            var selectedDates = this.ScheduleCalendar.SelectedDates;

            if (selectedDates.Count > 0)
            {
                // Several dates may be selected; the last one in the selection decides which
                // override is shown.
                SelectedOverrideSchedule = this.Schedule.GetOverrideScheduleActiveAtDate(selectedDates[selectedDates.Count - 1]);
            }
        }

        /// <summary>
        /// Execute the event to edit an override schedule.
        /// </summary>
        /// <param name="sender"> The object where the event handler is attached.</param>
        /// <param name="e"> The event data.</param>
        private void ExecuteEdit(object sender, ExecutedRoutedEventArgs e)
        {
            EditOverrideScheduleDialog dialog = new EditOverrideScheduleDialog();

            dialog.Owner = this;

            dialog.Title = Title;

            if (this.SelectedOverrideSchedule == null)
            {
                // With no override at the chosen date, an empty model is created so the edit
                // dialog always has a schedule to clone.
                this.SelectedOverrideSchedule = new OverrideScheduleModel(null, null, ServerId.Empty);
            }

            // Get a copy of the override schedule so that the start/end time is a separate object and can be used for each selected calendar date.
            dialog.Schedule = (OverrideScheduleModel)this.SelectedOverrideSchedule.Clone();

            var dialogResult = dialog.ShowDialog();

            if (dialogResult == true)
            {
                OverrideScheduleModel newOverrideSchedule = null;

                // Each selected date gets its own clone of the edited schedule, so later edits to
                // one date do not change the others.
                foreach (DateTime selectedDate in this.ScheduleCalendar.SelectedDates)
                {
                    // At most one override per date is kept; the existing one is removed before
                    // the new one is added.
                    RemoveOldOverrideSchedule(selectedDate);

                    newOverrideSchedule = (OverrideScheduleModel)dialog.Schedule.Clone();

                    // ActiveDate is set after cloning because the clone still carries the date of
                    // the schedule that was edited.
                    newOverrideSchedule.ActiveDate = selectedDate;

                    this.Schedule.OverrideSchedules.Add(newOverrideSchedule);
                }

                // The calendar holds the same schedule object but does not refresh itself when the
                // collection changes, so it is redrawn here.
                this.ScheduleCalendar.UpdateCalendar();
            }
        }

        /// <summary>
        /// Execute the event to clear the selected override settings.
        /// </summary>
        /// <param name="sender"> The object where the event handler is attached.</param>
        /// <param name="e"> The event data.</param>
        private void ExecuteClear(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (DateTime selectedDate in this.ScheduleCalendar.SelectedDates)
            {
                // Dates with no override are passed through as well; whatever
                // RemoveOverrideSchedule does with them is left to that method.
                this.Schedule.RemoveOverrideSchedule(selectedDate);
            }

            // The selection is cleared after removal, so Clear and Edit become disabled until
            // dates are picked again.
            this.ScheduleCalendar.Clear();
        }

        /// <summary>
        /// Execute the event to clear all override settings.
        /// </summary>
        /// <param name="sender"> The object where the event handler is attached.</param>
        /// <param name="e"> The event data.</param>
        private void ExecuteClearAll(object sender, ExecutedRoutedEventArgs e)
        {
            // Nothing happens when there is no schedule or no override list; the user is not asked
            // to confirm.
            if (this.Schedule != null && this.Schedule.OverrideSchedules != null)
            {
                string messageText = Properties.Resources.OverrideDialog_ClearAll_Confirm + Environment.NewLine + Properties.Resources.DoProceed;

                // No is the default answer, so pressing Enter does not wipe every override.
                MessageBoxResult result = this.viewService.ShowMessageBox(this, messageText, Properties.Resources.OverrideDialog_ClearAll, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);

                if (result == MessageBoxResult.Yes)
                {
                    this.Schedule.OverrideSchedules.Clear();

                    this.ScheduleCalendar.Clear();
                }
            }
        }

        /// <summary>
        /// Called to determine if the Edit button can be pressed.
        /// </summary>
        /// <param name="sender"> The object where the event handler is attached.</param>
        /// <param name="e"> The event data.</param>
        private void CanExecuteEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute is only ever set to true; when nothing is selected it keeps its default
            // false and the command stays disabled.
            if (this.ScheduleCalendar != null && this.ScheduleCalendar.SelectedDates.Count > 0)
            {
                e.CanExecute = true;
            }

            // Marking the event handled stops WPF from asking parent elements whether the command
            // can run.
            e.Handled = true;
        }

        /// <summary>
        /// Called to determine if the Clear button can be pressed.
        /// </summary>
        /// <param name="sender"> The object where the event handler is attached.</param>
        /// <param name="e"> The event data.</param>
        private void CanExecuteClear(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ScheduleCalendar != null && this.ScheduleCalendar.SelectedDates != null && this.ScheduleCalendar.SelectedDates.Count > 0)
            {
                foreach (DateTime selectedDate in this.ScheduleCalendar.SelectedDates)
                {
                    // Clear is enabled as soon as one selected date has an override; dates without
                    // one are ignored.
                    if (this.IsDateSet(selectedDate))
                    {
                        e.CanExecute = true;

                        break;
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Called to determine if the Clear All button can be pressed.
        /// </summary>
        /// <param name="sender"> The object where the event handler is attached.</param>
        /// <param name="e"> The event data.</param>
        private void CanExecuteClearAll(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ScheduleCalendar != null && this.ScheduleCalendar.ScheduleConfiguration != null && this.ScheduleCalendar.ScheduleConfiguration.OverrideSchedules != null && this.ScheduleCalendar.ScheduleConfiguration.OverrideSchedules.Count > 0)
            {
                e.CanExecute = true;
            }

            e.Handled = true;
        }

        /// <summary>
        /// To allow resizing when we don't have the window border
        /// </summary>
        /// <param name="sender"> The object where the event handler is attached.</param>
        /// <param name="e"> The event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);

            // The handler is attached on Load, not in the constructor, because Schedule is
            // assigned by the caller after construction and the selection handler reads it.
            this.ScheduleCalendar.CalendarSelectionUpdate += this.OnCalendarSelectionUpdate;

            // The override for today is shown first, before the user selects anything.
            this.SelectedOverrideSchedule = this.Schedule.GetOverrideScheduleActiveAtDate(DateTime.Now);

            // All the other controls are bound in the XAML but Schedule is set in code for the Calendar because then it can be recalculated.
            this.ScheduleCalendar.ScheduleConfiguration = this.Schedule;
        }

        /// <summary>
        /// Remove the override schedule for the specified date.
        /// </summary>
        /// <param name="date"> The date to remove override schedule for.</param>
        private void RemoveOldOverrideSchedule(DateTime date)
        {
            OverrideScheduleModel overrideSchedule = null;

            foreach (OverrideScheduleModel schedule in this.Schedule.OverrideSchedules)
            {
                // Only the date part of ActiveDate is compared, so an override with a time of day
                // still matches. The calendar dates are assumed to have no time part.
                if (schedule.ActiveDate.Date == date)
                {
                    overrideSchedule = schedule;
                    // The search stops at the first match, so duplicates beyond one per date would
                    // not all be removed.
                    break;
                }
            }

            if (overrideSchedule != null)
            {
                this.Schedule.OverrideSchedules.Remove(overrideSchedule);
            }
        }

        /// <summary>
        /// Check if the selected date has override settings.
        /// </summary>
        /// <param name="date"> The date to check for override settings.</param>
        /// <returns> Return true if the date has custom settings else false.</returns>
        private bool IsDateSet(DateTime date)
        {
            foreach (OverrideScheduleModel schedule in this.Schedule.OverrideSchedules)
            {
                if (schedule.ActiveDate.Date == date)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
