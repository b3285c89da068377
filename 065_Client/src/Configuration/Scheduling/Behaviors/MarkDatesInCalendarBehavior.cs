/*
 * Mirrors a collection of schedule exceptions onto a calendar by keeping its SelectedDates equal
 * to the exceptions' active dates around the displayed month. A click on a day goes to the
 * edit-schedule view model instead of letting the calendar toggle it. UpdateBackground recomputes
 * the marks whenever visibility, displayed date, display mode, selected dates or the collection's
 * content change. Replacing DaysToMark moves the CollectionChanged subscription from the old
 * collection to the new one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telvonex.UI.Components.Controls;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;

namespace Client.Configuration.Scheduling.Behaviors
{
	public class MarkDatesInCalendarBehavior : BehaviorBase<CalendarExtended>
	{
		[SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Accupted this way for binding functionality")]
		public static readonly DependencyProperty DaysToMarkProperty = DependencyProperty.Register("DaysToMark", typeof(ConcurrentObservableCollection<ScheduleExceptionModel>), typeof(MarkDatesInCalendarBehavior), new PropertyMetadata(OnDaysToMarkChanged));

		/// <summary>
		/// Serializes the click handler and UpdateBackground. A C# lock is re-entrant on one
		/// thread, so the SelectedDatesChanged raised by UpdateBackground's own edits can call it
		/// again without blocking.
		/// </summary>
		private readonly object syncLock = new object();

		public ConcurrentObservableCollection<ScheduleExceptionModel> DaysToMark
		{
			get
			{
				return (ConcurrentObservableCollection<ScheduleExceptionModel>)GetValue(DaysToMarkProperty);
			}
			set
			{
				SetValue(DaysToMarkProperty, value);
			}
		}		

		protected override void Initialize()
		{
			base.Initialize();			

			AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
			AssociatedObject.DisplayDateChanged += OnDisplayDateChanged;
			AssociatedObject.DisplayModeChanged += OnDisplayModeChanged;
			AssociatedObject.SelectedDatesChanged += OnSelectedDatesChanged;
			AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
			// The calendar starts with no marked days until the next refresh.
			AssociatedObject.SelectedDates.Clear();			
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();
			
			AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
			AssociatedObject.DisplayDateChanged -= OnDisplayDateChanged;
			AssociatedObject.DisplayModeChanged -= OnDisplayModeChanged;
			AssociatedObject.SelectedDatesChanged -= OnSelectedDatesChanged;
			AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
			// Detaches from the current collection so it no longer calls back into this behavior.
			UnsubscribeOnCollectionChanged(DaysToMark);
		}

		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateBackground();			
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateBackground();			
		}

		private void OnSelectedDatesChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateBackground();
		}

		private static void OnDaysToMarkChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			var markDatesInCalendarBehavior = dependencyObject as MarkDatesInCalendarBehavior;
			if (markDatesInCalendarBehavior == null)
			{
				return;
			}

			// Unsubscribing from the old value first keeps a replaced collection from refreshing
			// this calendar; both helpers ignore null.
			markDatesInCalendarBehavior.UnsubscribeOnCollectionChanged(e.OldValue as ConcurrentObservableCollection<ScheduleExceptionModel>);
			markDatesInCalendarBehavior.SubscribeOnCollectionChanged(e.NewValue as ConcurrentObservableCollection<ScheduleExceptionModel>);
		}

		private void SubscribeOnCollectionChanged(ConcurrentObservableCollection<ScheduleExceptionModel> list)
		{
			if (list != null)
			{
				list.CollectionChanged += OnCollectionChanged;
			}
		}

		private void UnsubscribeOnCollectionChanged(ConcurrentObservableCollection<ScheduleExceptionModel> list)
		{
			if (list != null)
			{
				list.CollectionChanged -= OnCollectionChanged;
			}
		}

		// Causes the Calendar to behave like a 3-state check box. This is why "SelectedDates" is used
		// instead of "IsSelected".
		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			lock (this.syncLock)
			{
				// Only clicks inside a day button whose DataContext is a DateTime are taken over;
				// other clicks pass through to the calendar.
				var calendarDayButton = (e.OriginalSource as DependencyObject).FindParent<CalendarDayButton>();
				var viewModel = AssociatedObject.DataContext as EditScheduleViewModel;
				if (viewModel != null)
				{
					var dateTime = calendarDayButton?.DataContext;
					if (dateTime is DateTime)
					{
						viewModel.ShowOrAddScheduleException((DateTime)dateTime);
						// Handling the event stops the calendar from changing its own selection
						// for this click.
						e.Handled = true;
					}
				}
			}						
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
			lock (this.syncLock)
			{
				// Nothing is recomputed while hidden; becoming visible triggers a refresh.
				if (!AssociatedObject.IsVisible)
				{
					return;
				}
				var displayDate = AssociatedObject?.DisplayDate;
				if (displayDate == null)
				{
					return;
				}
				// Collects the days from 15 days before the displayed month to 15 days after its 28th.
				var daysToUnmark = new List<DateTime>();
				// Example: for a 31-day month the window runs from 15 days before the 1st through
				// the 12th of the next month.
				var date = new DateTime(displayDate.Value.Year, displayDate.Value.Month, 1) - TimeSpan.FromDays(15);

				for (var end = new DateTime(displayDate.Value.Year, displayDate.Value.Month, 28) + TimeSpan.FromDays(15); date <= end; date += TimeSpan.FromDays(1))
				{
					daysToUnmark.Add(date);
				}

				// Without a collection every mark is cleared.
				if (DaysToMark == null)
				{
					AssociatedObject.SelectedDates.Clear();
					return;
				}
											
				// Removal checks every selected date, not only the window, and drops those no
				// exception falls on; ToList copies the dates first because the loop edits
				// SelectedDates.
				foreach (var day in AssociatedObject.SelectedDates.ToList().Where(day => !DaysToMark.Contains(d => d != null && d.ActiveDate.Date == day.Date)))
				{
					AssociatedObject.SelectedDates.Remove(day.Date);
				}

				// Adds the active date of each exception inside the window; exceptions outside it
				// stay unmarked until the displayed month moves near them.
				foreach (var day in DaysToMark.Where(d => d != null && daysToUnmark.Contains(d.ActiveDate.Date)).ToList())
				{
					AssociatedObject.SelectedDates.Add(day.ActiveDate);
				}
			}
		}
	}
}
