/*
 * Lets a user drag across the time slots of a day schedule list box to select or deselect a whole
 * range at once. A left press on a slot stores it as the anchor and decides from its current state
 * whether the drag adds or removes. Mouse moves with the button held flag every slot between the
 * anchor and the pointer. The release copies the flagged range into the list box selection and
 * clears the flags. With no drag in progress, moves instead show a tooltip with the time span of
 * the contiguous run, selected or unselected, under the pointer.
 */
using System;
using System.Collections;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace Client.Configuration.Scheduling
{
    internal class ScheduleBehavior : BehaviorBase<ListBox>
    {
        /// <summary>
        /// Set on press to the opposite of the pressed slot's selection, so a drag that starts on
        /// an unselected slot selects the range and one that starts on a selected slot deselects
        /// it.
        /// </summary>
        bool shouldSelect;
        /// <summary>
        /// Anchor slot of the current drag; null means no drag is in progress, which makes moves
        /// update the tooltip and makes a release do nothing.
        /// </summary>
        TimeslotModel firstTimeslotModel;
        /// <summary>
        /// Slot length in minutes, used only to compute the end time shown in the tooltip.
        /// </summary>
        static int nbrMinutesPerSlot = 15;
        static int nbrMinutesPerHour = 60;
        static int nbrHoursPerDay = 24;

        protected override void Initialize()
        {
            base.Initialize();

            // Preview events tunnel, so these handlers run before the list box's own click
            // handling, and IsSelected still shows the state from before the click.
            this.AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            this.AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
        }
        protected override void Uninitialize()
        {
            base.Uninitialize();

            // Detach the same handlers so the behavior no longer reacts once it is removed from
            // the list box.
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var visual = e.OriginalSource as Visual;

            // Presses outside a list box item, or on an item whose data is not a timeslot, leave
            // the drag state unchanged.
            if (!(DataBindingHelper.FindParent<ListBoxItem>(visual) is ListBoxItem ListBoxItem) || !(ListBoxItem.DataContext is TimeslotModel timeslotModel))
            {
                return;
            }

            timeslotModel.IsMultiSelected = true;
            shouldSelect = !ListBoxItem.IsSelected;
            firstTimeslotModel = timeslotModel;
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var visual = e.OriginalSource as Visual;

            if (!(this.AssociatedObject.DataContext is DayScheduleViewModel viewModel) || firstTimeslotModel == null)
            {
                return;
            }

            var ListBoxItem = DataBindingHelper.FindParent<ListBoxItem>(visual);
            if (ListBoxItem != null)
            {
                var timeslotModel = ListBoxItem.DataContext as TimeslotModel;
                if (timeslotModel != null)
                {
                    this.UpdateIsMultiSelected(timeslotModel, viewModel);
                }
            }
            // Apply the flagged range to the real selection: add or remove each slot according to
            // shouldSelect, then clear its flag so the next drag starts clean.
            IEnumerable<TimeslotModel> IsMultiSelectedTimeslots = viewModel.AllTimeslots.Where(t => t.IsMultiSelected);
            foreach (var tSlot in IsMultiSelectedTimeslots)
            {
                bool isSelected = AssociatedObject.SelectedItems.Contains(tSlot);
                if (shouldSelect && !isSelected)
                {
                   AssociatedObject.SelectedItems.Add(tSlot);
                }
                else if (!shouldSelect & isSelected)
                {
                    AssociatedObject.SelectedItems.Remove(tSlot);
                }

                CommandManager.InvalidateRequerySuggested();
                tSlot.IsMultiSelected = false;
            }

            // Ends the drag; later moves show the tooltip again.
            firstTimeslotModel = null;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var visual = e.OriginalSource as Visual;

            if (DataBindingHelper.FindParent<ListBoxItem>(visual) is ListBoxItem ListBoxItem && this.AssociatedObject.DataContext is DayScheduleViewModel viewModel &&
                ListBoxItem.DataContext is TimeslotModel timeslotModel)
            {
                // Without a held button or an anchor this is a hover, so only the tooltip is
                // refreshed; otherwise the flagged range is stretched to the slot under the
                // pointer.
                if (e.LeftButton == MouseButtonState.Released || firstTimeslotModel == null)
                {
                    this.UpdateToolTip(timeslotModel, viewModel);
                }
                else
                {
                    this.UpdateIsMultiSelected(timeslotModel, viewModel);
                }
            }
        }

        private void UpdateToolTip(TimeslotModel hoverOverTimeslotModel, DayScheduleViewModel viewModel)
        {
            List<TimeslotModel> allTimeslots = viewModel.AllTimeslots.ToList();
            List<TimeslotModel> selectedTimeslots = viewModel.SelectedTimeslots.Cast<TimeslotModel>().ToList();

            // The two searches walk outward from the hovered slot in both directions, so the
            // tooltip covers the whole run around it.
            TimeslotModel firstTimeslot = GetFirstTimeslotInHoverOverInterval(allTimeslots, selectedTimeslots, hoverOverTimeslotModel);
            TimeslotModel lastTimeslot = GetLastTimeslotInHoverOverInterval(allTimeslots, selectedTimeslots, hoverOverTimeslotModel);
            AssociatedObject.ToolTip = FormatTooltipString(firstTimeslot, lastTimeslot);
        }

        private static string FormatTooltipString(TimeslotModel firstTimeslot, TimeslotModel lastTimeslot)
        {
            int endHour = lastTimeslot.Hour;
            int endMinutes = lastTimeslot.Minute;
            // A slot that ends on the hour rolls over: a last slot at 10:45 gives 11:00, while one
            // at 10:30 gives 10:45.
            if(lastTimeslot.Minute + nbrMinutesPerSlot == nbrMinutesPerHour)
            {
                endHour++;
                endMinutes = 0;
            }
            else
            {
                endMinutes += nbrMinutesPerSlot;
            }

            // Hour 24 cannot be put into a DateTime, so it becomes midnight: a last slot at 23:45
            // ends at 24:00 and is shown as 00:00.
            DateTime endTimeSlot = new DateTime(1, 1, 1, endHour == nbrHoursPerDay? 0 : endHour, endHour == nbrHoursPerDay ? 0 : endMinutes, 0);
            DateTime firstTimeSlot = new DateTime(1, 1, 1, firstTimeslot.Hour == nbrHoursPerDay ? 0 : firstTimeslot.Hour, firstTimeslot.Minute, 0);

            var currentThreadCulture = CultureInfo.CurrentCulture;
            var time = currentThreadCulture.DateTimeFormat.ShortTimePattern;
            return firstTimeSlot.ToString(time, currentThreadCulture) + "-" + endTimeSlot.ToString(time, currentThreadCulture);
        }

        private TimeslotModel GetLastTimeslotInHoverOverInterval(IList<TimeslotModel> allTimeslots, IList<TimeslotModel> selectedTimeslots,
            TimeslotModel hoverOverTimeslotModel)
        {
            TimeslotModel lastTimeslot = hoverOverTimeslotModel;
            // Slots are compared by Hour and Minute, not by reference, to tell whether the hovered
            // slot is selected; the run must share that state.
            var isSelecting = selectedTimeslots.FirstOrDefault(t => t.Hour == hoverOverTimeslotModel.Hour && t.Minute == hoverOverTimeslotModel.Minute) != null;

            int firstTimeslotIndex = allTimeslots.IndexOf(hoverOverTimeslotModel);
            for (int i = firstTimeslotIndex + 1; i < allTimeslots.Count; i++)
            {
                TimeslotModel timeslot = allTimeslots[i];
                if (timeslot != null)
                {
                    // Stop at the first slot whose selection state differs from the hovered
                    // slot's; every slot passed before that extends the run.
                    if (isSelecting && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) == null ||
                        !isSelecting && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) != null)
                    {
                        break;
                    }
                    lastTimeslot = timeslot;
                }
            }

            return lastTimeslot;
        }

        private TimeslotModel GetFirstTimeslotInHoverOverInterval(IList<TimeslotModel> allTimeslots, IList<TimeslotModel> selectedTimeslots,
            TimeslotModel hoverOverTimeslotModel)
        {
            TimeslotModel firstTimeslot = hoverOverTimeslotModel;
            var isSelecting = selectedTimeslots.FirstOrDefault(t => t.Hour == hoverOverTimeslotModel.Hour && t.Minute == hoverOverTimeslotModel.Minute) != null;

            int firstTimeslotIndex = allTimeslots.IndexOf(hoverOverTimeslotModel);
            // Same walk as the forward search, going backward to find where the run starts.
            for (int i = firstTimeslotIndex - 1; i >= 0; i--)
            {
                TimeslotModel timeslot = allTimeslots[i];
                if (timeslot != null)
                {
                    if (isSelecting && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) == null ||
                        !isSelecting && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) != null)
                    {
                        break;
                    }
                    firstTimeslot = timeslot;
                }
            }
            return firstTimeslot;
        }

        private void UpdateIsMultiSelected(TimeslotModel timeslotModel, DayScheduleViewModel viewModel)
        {
            if (firstTimeslotModel == null)
            {
                firstTimeslotModel = timeslotModel;
            }

            var timeslotIndex = viewModel.AllTimeslots.IndexOf(timeslotModel);
            var firstTimeslotIndex = viewModel.AllTimeslots.IndexOf(firstTimeslotModel);

            if (firstTimeslotIndex != -1 && timeslotIndex != -1)
            {
                // Order the anchor and current indexes so the range runs upward: anchor 3 and
                // pointer 1 give start 1 and end 3, and slots 1 to 3 are flagged.
                int start = firstTimeslotIndex <= timeslotIndex ? firstTimeslotIndex : timeslotIndex;
                int end = firstTimeslotIndex >= timeslotIndex ? firstTimeslotIndex : timeslotIndex;
                // Clear flags before and after the range, so dragging back toward the anchor
                // removes slots that are no longer covered.
                for (int i = 0; i < start; i++)
                {
                    TimeslotModel tm = viewModel.AllTimeslots[i];
                    if (tm.IsMultiSelected)
                    {
                        tm.IsMultiSelected = false;
                    }
                }

                for (int i = start; i < end + 1; i++)
                {
                    TimeslotModel tm = viewModel.AllTimeslots[i];
                    if (!tm.IsMultiSelected)
                    {
                        tm.IsMultiSelected = true;
                    }
                }

                for (int i = end + 1; i < viewModel.AllTimeslots.Count; i++)
                {
                    TimeslotModel tm = viewModel.AllTimeslots[i];
                    if (tm.IsMultiSelected)
                    {
                        tm.IsMultiSelected = false;
                    }
                }
            }
        }
    }
}
