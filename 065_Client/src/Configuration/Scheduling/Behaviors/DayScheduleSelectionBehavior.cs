/*
 * Turns mouse gestures on a ListBox of timeslots into chunked range selection for a day schedule.
 * A left press fixes an anchor slot and a direction (select or deselect). Moves with the button
 * held mark the range between anchor and pointer as multi-selected on the TimeslotModel items. The
 * left release copies that range into the ListBox's SelectedItems and clears the marks, and a
 * right press cancels the drag. Without a pressed button, moves only highlight the chunk under the
 * pointer, and every move writes into TimeInterval the span of equally selected slots around it.
 * The anchor field links the press, move, release and cancel handlers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;

namespace Client.Configuration.Scheduling.Behaviors
{
	internal class DayScheduleSelectionBehavior : BehaviorBase<ListBox>
	{
		/// <summary>
		/// Holds the tooltip text; an empty string is written whenever the pointer leaves the list.
		/// </summary>
		private static readonly DependencyProperty TimeIntervalProperty = DependencyProperty.Register("TimeInterval", typeof(string), typeof(DayScheduleSelectionBehavior));
		
		public string TimeInterval
		{
			get
			{
				return (string)GetValue(TimeIntervalProperty);
			}
			set
			{
				SetValue(TimeIntervalProperty, value);
			}
		}

		/// <summary>
		/// The number of timeslots that are selected per hover.
		/// </summary>
		private const int TimeslotsPerSelection = 3;
		
		/// <summary>
		/// The starting point of the hover.
		/// </summary>
		TimeslotModel firstTimeslotModel;
		/// <summary>
		/// Whether Control was held at the press; it decides only whether the anchor snaps to a
		/// chunk, while the pointer end follows the live Control state.
		/// </summary>
		bool useFiveMinuteIntervalForFirstTimeslot;
		/// <summary>
		/// Are we selecting or deselecting time?
		/// </summary>
		bool shouldSelect;


		/// <summary>
		/// Preview events let these handlers run before the ListBox handles the same input; every
		/// subscription made here is removed in Uninitialize.
		/// </summary>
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
		
		/// <summary>
		/// Cancels an ongoing drag selection.
		/// </summary>
		void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Acts only while a drag is in progress: the starting slot is put back against the
			// drag direction (removed when selecting, added when deselecting), pending marks are
			// cleared, and the anchor is dropped so the following left release commits nothing.
			var viewModel = AssociatedObject.DataContext as DayScheduleViewModel;

			if (viewModel != null && firstTimeslotModel != null)
			{
				if (shouldSelect)
				{
					AssociatedObject.SelectedItems.Remove(firstTimeslotModel);
				}
				else
				{
					AssociatedObject.SelectedItems.Add(firstTimeslotModel);
				}

				viewModel.AllTimeslots.ForEach(t => t.IsMultiSelected = false);
				firstTimeslotModel = null;
			}

			// Marked handled even when nothing was cancelled, so the ListBox never acts on a right
			// press.
			e.Handled = true;
		}

		void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var clickedListBoxItem = (e.OriginalSource as Visual).FindParent<ListBoxItem>();
			if (clickedListBoxItem != null)
			{
				var timeslotModel = clickedListBoxItem.DataContext as TimeslotModel;
				var viewModel = AssociatedObject.DataContext as DayScheduleViewModel;
				if (timeslotModel != null && viewModel != null)
				{
					// With Shift the drag applies the clicked item's current state, without it the
					// opposite one: clicking an unselected item without Shift gives shouldSelect
					// true, so the drag selects.
					shouldSelect = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift ? clickedListBoxItem.IsSelected : !clickedListBoxItem.IsSelected;
					firstTimeslotModel = timeslotModel;
					useFiveMinuteIntervalForFirstTimeslot = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
					// Marks the anchor's own chunk at once; with anchor index 4 and no Control
					// that is slots 3 to 5.
					UpdateIsMultiSelected(timeslotModel, viewModel);			
					// Passing null gives index -1, which turns IsMouseOver off on every slot.
					UpdateIsMouseOver(null, viewModel);
				}
			}			
		}

		void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var visual = e.OriginalSource as Visual;
			var viewModel = AssociatedObject.DataContext as DayScheduleViewModel;
			// A release with no preceding press on a timeslot (anchor null) changes nothing.
			if (viewModel == null || firstTimeslotModel == null)
			{
				return;
			}
			// Each marked slot is added or removed only when its state differs from the drag
			// direction, and its marks are then reset so the next drag starts clean.
			var multiSelectedTimeslotModels = viewModel.AllTimeslots.Where(t => t.IsMultiSelected);
			foreach (var multiSelectedTimeslotModel in multiSelectedTimeslotModels)
			{
				var isTimeslotSelected = AssociatedObject.SelectedItems.Contains(multiSelectedTimeslotModel);
				if (shouldSelect && !isTimeslotSelected)
				{
					AssociatedObject.SelectedItems.Add(multiSelectedTimeslotModel);
				}
				else if (!shouldSelect && isTimeslotSelected)
				{
					AssociatedObject.SelectedItems.Remove(multiSelectedTimeslotModel);
				}				
				// Asks WPF to re-query the CanExecute state of commands after the selection
				// changed.
				CommandManager.InvalidateRequerySuggested();			
				multiSelectedTimeslotModel.IsMultiSelected = false;
				multiSelectedTimeslotModel.ShouldSelect = false;

			}

			// Reset starting point
			firstTimeslotModel = null;

			//Update the timeslots
			var hoverOverListBoxItem = visual.FindParent<ListBoxItem>();
			// After the commit the chunk under the pointer gets its hover highlight back.
			var hoverOverTimeslotModel = hoverOverListBoxItem?.DataContext as TimeslotModel;
			if (hoverOverTimeslotModel != null)
			{
				UpdateIsMouseOver(hoverOverTimeslotModel, viewModel);
			}
		}

		void OnMouseLeave(object sender, MouseEventArgs e)
		{
			TimeInterval = string.Empty;

			// This method is triggered when we move the mouse outside of the listbox.
			var viewModel = AssociatedObject.DataContext as DayScheduleViewModel;
			if (viewModel == null)
			{
				return;
			}

			UpdateIsMouseOver(null, viewModel);
		}

		void OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			// This method is triggered when we move the mouse inside the listbox.
			var clickedListBoxItem = (e.OriginalSource as Visual).FindParent<ListBoxItem>();
			if (clickedListBoxItem != null)
			{
				var timeslotModel = clickedListBoxItem.DataContext as TimeslotModel;
				var viewModel = AssociatedObject.DataContext as DayScheduleViewModel;
				if (timeslotModel == null || viewModel == null)
				{
					return;
				}
				// With the left button down and a drag started, the move extends the pending
				// range; otherwise it only moves the hover highlight.
				if (Mouse.LeftButton == MouseButtonState.Pressed && firstTimeslotModel != null)
				{
					UpdateIsMultiSelected(timeslotModel, viewModel);
				}
				else
				{
					UpdateIsMouseOver(timeslotModel, viewModel);
				}
				// The tooltip text is refreshed in both cases.
				UpdateToolTip(timeslotModel, viewModel);
			}
		}

		/// <summary>
		/// Reads the live Control state, unlike useFiveMinuteIntervalForFirstTimeslot, which is
		/// captured at the press.
		/// </summary>
		private static bool UseFiveMinuteInterval()
		{
			return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
		}

		private void UpdateToolTip(TimeslotModel hoverOverTimeslotModel, DayScheduleViewModel viewModel)
		{
			// Works on a copy of the selection so a pending drag can be previewed: while the left
			// button is down, marked slots are added when selecting or removed when deselecting,
			// without touching SelectedItems.
			var selectedTimeslots = viewModel.SelectedTimeslots.Cast<TimeslotModel>().ToList();
			if (Mouse.LeftButton == MouseButtonState.Pressed)
			{
				var multiSelectedTimeslots = viewModel.AllTimeslots
					.Where(t => t.IsMultiSelected)
					.ToList();
				if (shouldSelect)
				{
					selectedTimeslots.AddRange(multiSelectedTimeslots);
				}
				else
				{
					selectedTimeslots.RemoveAll(t => multiSelectedTimeslots.Contains(t));
				}
			}

			// The two searches spread out from the hovered slot to the bounds of the run that
			// shares its selected state.
			var firstTimeslot = GetFirstTimeslotInHoverOverInterval(viewModel.AllTimeslots, selectedTimeslots, hoverOverTimeslotModel);
			var lastTimeslot = GetLastTimeslotInHoverOverInterval(viewModel.AllTimeslots, selectedTimeslots, hoverOverTimeslotModel);

			TimeInterval = FormatTooltipString(firstTimeslot, lastTimeslot);			
		}

		/// <summary>
		/// Formats "start-end" with the current culture's short time pattern. The end is the last
		/// slot's start plus five minutes, carried into the hour: a last slot at 9:55 gives 10:00,
		/// and one at 23:55 gives hour 24, written as 0:00. A start hour of 24 is likewise mapped
		/// to 0 because DateTime only accepts hours up to 23; the date part 1/1/1 is never shown.
		/// </summary>
		private static string FormatTooltipString(TimeslotModel firstTimeslot, TimeslotModel lastTimeslot)
		{
			const int minute = 60;
			const int hour = 24;
			const int fiveMinuteInterval = 5;

			var endHour = lastTimeslot.Hour;
			var endMinute = lastTimeslot.Minute;

			if (lastTimeslot.Minute + fiveMinuteInterval == minute)
			{
				endHour++;
				endMinute = 0;
			}
			else
			{
				endMinute += fiveMinuteInterval;
			}

			var end = new DateTime(1, 1, 1, endHour == hour ? 0 : endHour, endHour == hour ? 0 : endMinute, 0);
			var start = new DateTime(1, 1, 1, firstTimeslot.Hour == hour ? 0 : firstTimeslot.Hour, firstTimeslot.Minute, 0);

			var cultureInfo = CultureInfo.CurrentCulture;

			var shortTimePattern = cultureInfo.DateTimeFormat.ShortTimePattern;

			return start.ToString(shortTimePattern, cultureInfo) + "-" + end.ToString(shortTimePattern, cultureInfo);
		}

		/// <summary>
		/// Walks forward from the hovered slot and returns the last slot before the selected state
		/// changes. Slots are matched by Hour and Minute rather than by reference, and null entries
		/// are skipped. Example: hovered slot selected, the next two selected, the third not, so
		/// the second is returned; a hovered slot at the end of the list is returned itself.
		/// </summary>
		private TimeslotModel GetLastTimeslotInHoverOverInterval(IList<TimeslotModel> allTimeslots, IList<TimeslotModel> selectedTimeslots, TimeslotModel hoverOverTimeslotModel)
		{
			var retval = hoverOverTimeslotModel;
			var isSelected = selectedTimeslots.FirstOrDefault(t => t.Hour == hoverOverTimeslotModel.Hour && t.Minute == hoverOverTimeslotModel.Minute) != null;

			for (int i = allTimeslots.IndexOf(hoverOverTimeslotModel) + 1; i < allTimeslots.Count; i++)
			{
				var timeslot = allTimeslots[i];
				if (timeslot == null)
				{
					continue;
				}

				if (isSelected && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) == null ||
					!isSelected && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) != null)
				{
					break;
				}
				retval = timeslot;
			}
			return retval;
		}

		/// <summary>
		/// Mirror of the forward search, walking back toward index 0 with the same stop rule.
		/// </summary>
		private TimeslotModel GetFirstTimeslotInHoverOverInterval(IList<TimeslotModel> allTimeslots, IList<TimeslotModel> selectedTimeslots,TimeslotModel hoverOverTimeslotModel)
		{
			var retval = hoverOverTimeslotModel;
			var isSelected = selectedTimeslots.FirstOrDefault(t => t.Hour == hoverOverTimeslotModel.Hour && t.Minute == hoverOverTimeslotModel.Minute) != null;

			for (int i = allTimeslots.IndexOf(hoverOverTimeslotModel) - 1; i >= 0; i--)
			{
				var timeslot = allTimeslots[i];
				if (timeslot == null)
				{
					continue;
				}

				if (isSelected && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) == null ||
					!isSelected && selectedTimeslots.FirstOrDefault(t => t.Hour == timeslot.Hour && t.Minute == timeslot.Minute) != null)
				{
					break;
				}
				retval = timeslot;
			}
			return retval;
		}

		private void UpdateIsMouseOver(TimeslotModel timeslotModel, DayScheduleViewModel viewModel)
		{
			// Reset the hover state
			var firstToHover = viewModel.AllTimeslots.IndexOf(timeslotModel);
			// Unless Control is held, the highlight covers the whole chunk holding the slot: index
			// 7 gives 7 - 7 % 3 = 6, so slots 6 to 8. A null or unknown slot leaves both bounds at
			// -1, which turns every highlight off.
			var lastToSelect = firstToHover;

			// Snap to a whole selection chunk unless single timeslots are used
			if (firstToHover != -1 && !UseFiveMinuteInterval())
			{
				firstToHover = firstToHover - (firstToHover % TimeslotsPerSelection); // Select a multiple		
				lastToSelect = firstToHover + TimeslotsPerSelection - 1;
			}
			// Every slot is written, so the previous highlight is cleared in the same pass.
			for(int index=0; index<viewModel.AllTimeslots.Count();index++)
			{
				viewModel.AllTimeslots[index].IsMouseOver = index >= firstToHover && index <= lastToSelect;
			}
		}

		/// <summary>
		/// Marks the time-slots between the starting point and the given time-slot as multi-selected.
		/// </summary>
		/// <remarks>
		/// By default a chunk of three time-slots is handled at a time.
		/// Pressing a control key handles a single five minute time-slot.
		/// </remarks>
		/// <param name="timeslotModel">The time-slot that recieve a mouse event</param>
		/// <param name="viewModel">The view-model that holds the state of the time-slots</param>
		private void UpdateIsMultiSelected(TimeslotModel timeslotModel, DayScheduleViewModel viewModel)
		{
			// Falls back to the given slot as anchor when none is set.
			if (firstTimeslotModel == null)
			{
				firstTimeslotModel = timeslotModel;
			}
			var singleSelectedTimeSlotIndex = viewModel.AllTimeslots.IndexOf(timeslotModel);		
			var firstSelectedTimeslotIndex = viewModel.AllTimeslots.IndexOf(firstTimeslotModel);

			// True when the pointer lies after the anchor; it decides which end of its chunk each
			// bound snaps to, so the range always covers whole chunks at both ends.
			var useNegativeHovering = firstSelectedTimeslotIndex < singleSelectedTimeSlotIndex;

			// Snap to a whole selection chunk unless single timeslots are used
			if (!useFiveMinuteIntervalForFirstTimeslot)
			{
				firstSelectedTimeslotIndex = firstSelectedTimeslotIndex - (firstSelectedTimeslotIndex % TimeslotsPerSelection); // Select a multiple
				firstSelectedTimeslotIndex += !useNegativeHovering ? TimeslotsPerSelection - 1 : 0;
			}

			// Example without Control: anchor 4, pointer 10 gives true, anchor bound 3 and pointer
			// bound 11, so range 3 to 11; anchor 7, pointer 2 gives false, anchor bound 8 and
			// pointer bound 0, so range 0 to 8. Anchor equal to pointer gives false and covers
			// just its own chunk.
			if (!UseFiveMinuteInterval())
			{
				singleSelectedTimeSlotIndex = singleSelectedTimeSlotIndex - (singleSelectedTimeSlotIndex % TimeslotsPerSelection); // Select a multiple
				singleSelectedTimeSlotIndex += useNegativeHovering ? TimeslotsPerSelection - 1 : 0;
			}

			if (firstSelectedTimeslotIndex != -1 && singleSelectedTimeSlotIndex != -1)
			{
				// The three loops leave exactly firstIndex to lastIndex multi-selected;
				// ShouldSelect is set only on slots that become marked, so slots already in range
				// keep theirs, and slots leaving the range are reset.
				var firstIndex = useNegativeHovering ? firstSelectedTimeslotIndex : singleSelectedTimeSlotIndex;
				var lastIndex = !useNegativeHovering ? firstSelectedTimeslotIndex : singleSelectedTimeSlotIndex;
				// Calculate the hover range
				
				for (int i = 0; i < firstIndex; i++)
				{
					var timeslot = viewModel.AllTimeslots[i];
					if (timeslot.IsMultiSelected)
					{
						timeslot.IsMultiSelected = false;
						timeslot.ShouldSelect = false;
					}
				}

				for (int i = firstIndex; i < lastIndex + 1; i++)
				{
					var timeslot = viewModel.AllTimeslots[i];
					if (timeslot.IsMultiSelected == false)
					{
						timeslot.IsMultiSelected = true;
						timeslot.ShouldSelect = shouldSelect;
					}
				}

				for (int i = lastIndex + 1; i < viewModel.AllTimeslots.Count(); i++)
				{
					var timeslot = viewModel.AllTimeslots[i];
					if (timeslot.IsMultiSelected)
					{
						timeslot.IsMultiSelected = false;
						timeslot.ShouldSelect = false;
					}
				}
			}
		}
	}
}
