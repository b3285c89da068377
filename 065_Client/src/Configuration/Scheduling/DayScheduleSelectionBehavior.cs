/*
 * Lets the user select a day's timeslots with the mouse in a ListBox, either by clicking or by
 * dragging across a range. A left press records the anchor timeslot and whether the drag will
 * select or deselect. Mouse moves then mark the range from the anchor to the slot under the
 * pointer with IsMultiSelected, without changing the ListBox selection yet. On release those marks
 * are applied to SelectedItems and cleared, and a right press during a drag drops them instead.
 * Both ends of a range snap to groups of three slots, which is fifteen minutes, unless Ctrl is
 * held. When no drag is in progress, hovering highlights the group under the pointer. TimeInterval
 * is updated with the start and end of the run of slots that share the hovered slot's selection
 * state.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Client.Configuration.Scheduling
{
    internal class DayScheduleSelectionBehavior : BehaviorBase<ListBox>
    {
        public string TimeInterval
        {
            get { return (string)GetValue(TimeIntervalProperty); }
            set { SetValue(TimeIntervalProperty, value); }
        }

        /// <summary>
        /// Size of the snapping group. Three five-minute slots make a fifteen-minute block.
        /// </summary>
        private const int TimeslotsPerSelection = 3;
        /// <summary>
        /// Dependency property behind TimeInterval, so the tooltip text can be bound in XAML.
        /// </summary>
        private static readonly DependencyProperty TimeIntervalProperty = DependencyProperty.Register("TimeInterval", typeof(string), typeof(DayScheduleSelectionBehavior));

        /// <summary>
        /// Anchor of the current drag. It is non-null only from a left press until the release or a
        /// right-click cancel. Other handlers use this to tell a drag apart from plain hovering.
        /// </summary>
        private TimeslotModel firstTimeslotModel = null;
        /// <summary>
        /// Ctrl state captured at the press. It decides whether the anchor's end of the range
        /// snaps. The other end reads Ctrl on every move.
        /// </summary>
        private bool useFiveMinuteIntervalForFirstTimeslot;
        /// <summary>
        /// True when the drag adds slots to the selection, false when it removes them.
        /// </summary>
        private bool shouldSelect = false;

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
            AssociatedObject.MouseLeave += OnMouseLeave;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
            AssociatedObject.MouseLeave -= OnMouseLeave;
        }

        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var viewModel = AssociatedObject.DataContext as DayScheduleViewModel;
            if (viewModel != null && firstTimeslotModel != null)
            {
                if (shouldSelect)
                {
                    // Puts the anchor into the opposite of the drag's target state. All pending
                    // marks are then cleared, so the release that follows applies nothing.
                    AssociatedObject.SelectedItems.Remove(firstTimeslotModel);
                }
                else
                {
                    AssociatedObject.SelectedItems.Add(firstTimeslotModel);
                }

                // Clears IsMultiSelected on every timeslot. ToList is only there to run the
                // Select.
                viewModel.AllTimeslots.Select(t => t.IsMultiSelected = false).ToList();
                firstTimeslotModel = null;
            }

            // The event is marked handled whether or not a drag was cancelled.
            e.Handled = true;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var listBoxItem = (e.OriginalSource as Visual).FindParent<ListBoxItem>();
            if (listBoxItem?.DataContext is TimeslotModel timeslotModel && AssociatedObject.DataContext is DayScheduleViewModel viewModel)
            {
                // Without Shift the drag toggles the anchor's state: an unselected anchor gives a
                // selecting drag. With Shift the drag keeps the anchor's state, so an unselected
                // anchor gives a deselecting drag.
                shouldSelect = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) ? listBoxItem.IsSelected : !listBoxItem.IsSelected;
                firstTimeslotModel = timeslotModel;
                useFiveMinuteIntervalForFirstTimeslot = Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
                UpdateIsMultiSelected(timeslotModel, viewModel);
                // Passing null clears every hover highlight, because IndexOf returns -1 and no
                // index matches the range -1 to -1.
                UpdateIsMouseOver(null, viewModel);
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var visual = (e.OriginalSource as Visual);
            var viewModel = AssociatedObject.DataContext as DayScheduleViewModel;
            if (viewModel == null || firstTimeslotModel == null)
            {
                return;
            }

            // Changes only the marked slots whose current selection differs from the target state,
            // then clears their marks.
            foreach (var timeslot in viewModel.AllTimeslots.Where(t => t.IsMultiSelected))
            {
                var isSelected = AssociatedObject.SelectedItems.Contains(timeslot);
                if (shouldSelect && !isSelected)
                {
                    AssociatedObject.SelectedItems.Add(timeslot);
                }
                else if (!shouldSelect && isSelected)
                {
                    AssociatedObject.SelectedItems.Remove(timeslot);
                }

                // The selection has changed, so WPF is asked to re-check the CanExecute state of
                // commands.
                CommandManager.InvalidateRequerySuggested();
                timeslot.IsMultiSelected = false;
                timeslot.ShouldSelect = false;
            }

            // Ends the drag, so the next mouse moves only update the hover highlight.
            firstTimeslotModel = null;

            var listBoxItem = visual.FindParent<ListBoxItem>();
            // Restores the hover highlight under the pointer, because the press cleared it.
            if (listBoxItem?.DataContext is TimeslotModel hoverOverTimeslotModel)
            {
                UpdateIsMouseOver(hoverOverTimeslotModel, viewModel);
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Empties the tooltip text once the pointer is outside the list.
            TimeInterval = string.Empty;
            var viewModel = AssociatedObject.DataContext as DayScheduleViewModel;
            if (viewModel == null)
            {
                return;
            }
            UpdateIsMouseOver(null, viewModel);
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var listBoxItem = (e.OriginalSource as Visual).FindParent<ListBoxItem>();
            if (listBoxItem?.DataContext is TimeslotModel timeslotModel && AssociatedObject.DataContext is DayScheduleViewModel viewModel)
            {
                // A drag only continues while the left button is held and an anchor exists.
                // Otherwise the move is treated as hovering.
                if (Mouse.LeftButton != MouseButtonState.Released && firstTimeslotModel != null)
                {
                    UpdateIsMultiSelected(timeslotModel, viewModel);
                }
                else
                {
                    UpdateIsMouseOver(timeslotModel, viewModel);
                }
                UpdateToolTip(timeslotModel, viewModel);
            }
        }

        private static bool UseFiveMinuteInterval()
        {
            return Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
        }

        private void UpdateToolTip(TimeslotModel hoverOverTimeslotModel, DayScheduleViewModel viewModel)
        {
            // Builds the selection as it would be after release. While the button is down, the
            // marked range is added to or removed from the current selection. This lets the
            // tooltip show the result during the drag.
            var selectedTimeslots = viewModel.SelectedTimeslots.Cast<TimeslotModel>().ToList();
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                var multiSelectedTimeslots = viewModel.AllTimeslots.Where(t => t.IsMultiSelected).ToList();
                if (shouldSelect)
                {
                    selectedTimeslots.AddRange(multiSelectedTimeslots);
                }
                else
                {
                    selectedTimeslots.RemoveAll(t => multiSelectedTimeslots.Contains(t));
                }
            }

            // Example: slots from 08:00 to 08:55 are selected and the pointer is on 08:20. The
            // walks stop at 07:55 and 09:00, so the interval is 08:00 to 08:55.
            var firstTimeslot = GetFirstTimeslotInHoverOverInterval(viewModel.AllTimeslots, selectedTimeslots, hoverOverTimeslotModel);
            var lastTimeslot = GetLastTimeslotInHoverOverInterval(viewModel.AllTimeslots, selectedTimeslots, hoverOverTimeslotModel);
            TimeInterval = FormatTooltipString(firstTimeslot, lastTimeslot);
        }

        private static string FormatTooltipString(TimeslotModel firstTimeslot, TimeslotModel lastTimeslot)
        {
            const int minutesInHour = 60;
            const int hoursInADay = 24;
            const int timeslotLengthInMinutes = 5;
            // The end shown is the last slot's start plus five minutes. With a last slot of 08:55,
            // the minute would reach 60, so it becomes hour 9 and minute 0, giving 09:00.
            var etHour = lastTimeslot.Hour;
            var etMinute = lastTimeslot.Minute;
            if (lastTimeslot.Minute + timeslotLengthInMinutes == minutesInHour)
            {
                etHour++;
                etMinute = 0;
            }
            else
            {
                etMinute = etMinute + timeslotLengthInMinutes;
            }

            // A last slot of 23:55 gives hour 24, which is shown as 00:00. The year, month and day
            // are only a carrier for formatting the time.
            DateTime endTime = new DateTime(1, 1, 1, etHour == hoursInADay ? 0 : etHour, etHour == hoursInADay ? 0 : etMinute, 0);

            DateTime startTime = new DateTime(1, 1, 1, firstTimeslot.Hour == hoursInADay ? 0 : firstTimeslot.Hour, firstTimeslot.Minute, 0);

            var culture = CultureInfo.CurrentCulture;
            var shortFormat = culture.DateTimeFormat.ShortTimePattern;
            // Formats both times with the current culture's short time pattern and joins them with
            // a dash.
            return $"{startTime.ToString(shortFormat, culture)}-{endTime.ToString(shortFormat, culture)}";
        }

        /// <summary>
        /// Walks forward from the hovered slot while each slot has the same selection state as the
        /// hovered one. It returns the last slot of that run, or the hovered slot itself if the
        /// next slot differs. Membership is matched by Hour and Minute, not by reference, and null
        /// entries are skipped.
        /// </summary>
        private TimeslotModel GetLastTimeslotInHoverOverInterval(IList<TimeslotModel> allTimeslots, IList<TimeslotModel> selectedTimeslots, TimeslotModel hoverOverTimeslotModel)
        {
            var lastTimeslot = hoverOverTimeslotModel;
            var selected = selectedTimeslots.FirstOrDefault(t => t.Hour == hoverOverTimeslotModel.Hour && t.Minute == hoverOverTimeslotModel.Minute) != null;

            for (var countAfter = allTimeslots.IndexOf(hoverOverTimeslotModel) + 1; countAfter < allTimeslots.Count; countAfter++)
            {
                var timeslot = allTimeslots[countAfter];
                if (timeslot == null)
                {
                    continue;
                }

                if ((selected && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) == null)
                    || (!selected && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) != null))
                {
                    break;
                }
                lastTimeslot = timeslot;
            }

            return lastTimeslot;
        }

        /// <summary>
        /// Mirror of GetLastTimeslotInHoverOverInterval, walking backward to the first slot of the
        /// run.
        /// </summary>
        private TimeslotModel GetFirstTimeslotInHoverOverInterval(IList<TimeslotModel> allTimeslots, IList<TimeslotModel> selectedTimeslots, TimeslotModel hoverOverTimeslotModel)
        {
            var firstTimeslot = hoverOverTimeslotModel;
            var selected = selectedTimeslots.FirstOrDefault(t => t.Hour == hoverOverTimeslotModel.Hour && t.Minute == hoverOverTimeslotModel.Minute) != null;

            for (var countBefore = allTimeslots.IndexOf(hoverOverTimeslotModel) - 1; countBefore >= 0; countBefore--)
            {
                var timeslot = allTimeslots[countBefore];
                if (timeslot == null)
                {
                    continue;
                }

                if ((selected && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) == null)
                    || (!selected && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) != null))
                {
                    break;
                }

                firstTimeslot = timeslot;
            }

            return firstTimeslot;
        }

        private void UpdateIsMouseOver(TimeslotModel timeslotModel, DayScheduleViewModel viewModel)
        {
            var hoverOverIndex = viewModel.AllTimeslots.IndexOf(timeslotModel);
            int lastHoverOverIndex = hoverOverIndex;
            if (hoverOverIndex != -1 && !UseFiveMinuteInterval())
            {
                // Snaps to the group containing the slot. Example: index 7 gives a range of 6 to
                // 8. With Ctrl held only index 7 is highlighted.
                hoverOverIndex -= hoverOverIndex % TimeslotsPerSelection;
                lastHoverOverIndex = hoverOverIndex + TimeslotsPerSelection - 1;
            }

            for (var i = 0; i < viewModel.AllTimeslots.Count(); i++)
            {
                viewModel.AllTimeslots[i].IsMouseOver = i >= hoverOverIndex && i <= lastHoverOverIndex;
            }
        }

        /// <summary>
        /// Marks the slots between the anchor and the given slot. It also sets the anchor if none
        /// is set yet.
        /// </summary>
        private void UpdateIsMultiSelected(TimeslotModel timeslotModel, DayScheduleViewModel viewModel)
        {
            if (firstTimeslotModel == null)
            {
                firstTimeslotModel = timeslotModel;
            }

            var itemIndex = viewModel.AllTimeslots.IndexOf(timeslotModel);
            var firstItemIndex = viewModel.AllTimeslots.IndexOf(firstTimeslotModel);

            // True when dragging forward, meaning the anchor comes before the current slot.
            var reverted = firstItemIndex < itemIndex;
            if (!useFiveMinuteIntervalForFirstTimeslot)
            {
                // The anchor snaps outward so its whole group is included: to the start of the
                // group when dragging forward, to the end (+2) when dragging backward. The current
                // slot snaps the other way. Example: anchor 4 and current 10 give the range 3 to
                // 11. Anchor 10 and current 4 also give 3 to 11.
                firstItemIndex = firstItemIndex - firstItemIndex % TimeslotsPerSelection;
                firstItemIndex = firstItemIndex + (reverted ? 0 : 2);
            }

            if (!UseFiveMinuteInterval())
            {
                itemIndex = itemIndex - itemIndex % TimeslotsPerSelection;
                itemIndex = itemIndex + (reverted ? 2 : 0);
            }

            if (firstItemIndex != -1 && itemIndex != -1)
            {
                var firstIterationIndexStart = reverted ? firstItemIndex : itemIndex;
                var firstIterationIndexEnd = !reverted ? firstItemIndex : itemIndex;

                // Unmarks slots before the range. Every loop only touches slots whose mark
                // changes, so slots already in the range keep the ShouldSelect value they got when
                // first marked.
                for (var i = 0; i < firstIterationIndexStart; i++)
                {
                    var model = viewModel.AllTimeslots[i];
                    if (model.IsMultiSelected)
                    {
                        model.IsMultiSelected = false;
                        model.ShouldSelect = false;
                    }
                }

                for (var i = firstIterationIndexStart; i < firstIterationIndexEnd + 1; i++)
                {
                    var model = viewModel.AllTimeslots[i];
                    if (!model.IsMultiSelected)
                    {
                        model.IsMultiSelected = true;
                        model.ShouldSelect = shouldSelect;
                    }
                }

                for (var i = firstIterationIndexEnd + 1; i < viewModel.AllTimeslots.Count; i++)
                {
                    var model = viewModel.AllTimeslots[i];
                    if (model.IsMultiSelected)
                    {
                        model.IsMultiSelected = false;
                        model.ShouldSelect = false;
                    }
                }
            }
        }
    }
}
