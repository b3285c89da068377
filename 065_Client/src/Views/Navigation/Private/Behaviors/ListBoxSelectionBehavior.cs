/*
 * Holds back publishing a list box's selection so that rapid selection changes do not each reach
 * the bound DelayedSelectedItem. The first selection and a left mouse-up on the selected row are
 * published at once; other changes restart a one-shot 300 ms timer, so only the item still
 * selected when it fires is published. mouseClickEnum is shared by all handlers: a selection
 * change caused by a button press is skipped, and the commit happens on mouse-up instead. A
 * double-click on the already published item runs NavigateBackCommand.
 */
using System;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Timer = System.Timers.Timer;

namespace Client.Views.Navigation.Private.Behaviors
{
	public class ListBoxSelectionBehavior : BehaviorBase<ListBox>
	{
		/// <summary>
		/// Two-way by default, but this behavior only ever writes non-null values, so clearing the
		/// selection leaves the last published item in place.
		/// </summary>
		public object DelayedSelectedItem
		{
			get { return GetValue(DelayedSelectedItemProperty); }
			set { SetValue(DelayedSelectedItemProperty, value); }
		}

		public ICommand NavigateBackCommand
		{
			get { return (ICommand)GetValue(NavigateBackCommandProperty); }
			set { SetValue(NavigateBackCommandProperty, value); }
		}

		/// <summary>
		/// The code here only ever sets this to true, just before a mouse-up commit, and never sets
		/// it back to false.
		/// </summary>
		public bool IgnoreNextAutoScroll
		{
			get { return (bool)GetValue(IgnoreNextAutoScrollProperty); }
			set { SetValue(IgnoreNextAutoScrollProperty, value); }
		}

		static readonly DependencyProperty DelayedSelectedItemProperty = DependencyProperty.Register("DelayedSelectedItem",
			typeof(object),
			typeof(ListBoxSelectionBehavior),
			new FrameworkPropertyMetadata
			{
				BindsTwoWayByDefault = true,
				DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			});

		static readonly DependencyProperty NavigateBackCommandProperty = DependencyProperty.Register("NavigateBackCommand",
			typeof(ICommand),
			typeof(ListBoxSelectionBehavior),
			new FrameworkPropertyMetadata
			{
				DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			});

		static readonly DependencyProperty IgnoreNextAutoScrollProperty = DependencyProperty.Register("IgnoreNextAutoScroll",
			typeof(bool),
			typeof(ListBoxSelectionBehavior),
			new FrameworkPropertyMetadata
			{
				BindsTwoWayByDefault = true,
				DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			});

		private Timer delayedTriggerTimer;

		/// <summary>
		/// Records the last pressed button; it returns to None on release, on a drag, or once a
		/// selection change has used it.
		/// </summary>
		private MouseClickEnum mouseClickEnum;

		protected override void Initialize()
		{
			base.Initialize();
			AssociatedObject.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;
			AssociatedObject.PreviewMouseRightButtonUp += OnPreviewMouseRightButtonUp;
			AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
			AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
			AssociatedObject.MouseLeftButtonUp += OnMouseLeftButtonUp;
			AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
			AssociatedObject.SelectionChanged += OnSelectionChanged;

			// AutoReset false gives at most one Elapsed per Start. The null check matters because
			// Uninitialize disposes the timer and clears the field, so reattaching creates a new
			// timer.
			if (delayedTriggerTimer == null)
			{
				delayedTriggerTimer = new Timer(300) { Enabled = false, AutoReset = false };
			}

			delayedTriggerTimer.Elapsed += DelayedTriggerTimerOnElapsed;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();
			AssociatedObject.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;
			AssociatedObject.PreviewMouseRightButtonUp -= OnPreviewMouseRightButtonUp;
			AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
			AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
			AssociatedObject.MouseLeftButtonUp -= OnMouseLeftButtonUp;
			AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
			AssociatedObject.SelectionChanged -= OnSelectionChanged;

			if (delayedTriggerTimer != null)
			{
				delayedTriggerTimer.Stop();
				delayedTriggerTimer.Elapsed -= DelayedTriggerTimerOnElapsed;
				delayedTriggerTimer.Dispose();
				delayedTriggerTimer = null;
			}
		}

		private void TriggerDelayed()
		{
			// The timer can fire after the list box has unloaded or detached; in that case nothing
			// is published.
			if (AssociatedObject?.IsLoaded != true)
			{
				return;
			}

			var item = GetSelectedItem();
			if (item != null)
			{
				DelayedSelectedItem = item;
			}
		}

		private object GetSelectedItem()
		{
			if (AssociatedObject.SelectionMode == SelectionMode.Single)
			{
				return AssociatedObject.SelectedItem;
			}

			// In multi-select mode only a selection of exactly one item counts; zero or several
			// return null, and TriggerDelayed then leaves DelayedSelectedItem unchanged.
			return AssociatedObject.SelectedItems.Count != 1 ? null : AssociatedObject.SelectedItems.Cast<object>().First();
		}

		private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			mouseClickEnum = MouseClickEnum.Double;
			var selectedItem = GetSelectedItem();
			// Reference comparison: navigation runs only when the double-clicked selection has
			// already been published, for example by the mouse-up of the first click.
			if (DelayedSelectedItem != selectedItem)
			{
				return;
			}

			NavigateBackCommand?.Execute(null);
		}

		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			mouseClickEnum = MouseClickEnum.Left;
		}

		private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			mouseClickEnum = MouseClickEnum.None;
			// Commits only when the released element's DataContext is the selected item itself;
			// releasing elsewhere publishes nothing.
			if ((e.OriginalSource as FrameworkElement)?.DataContext != GetSelectedItem())
			{
				return;
			}

			IgnoreNextAutoScroll = true;
			TriggerDelayed();
		}

		private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			mouseClickEnum = MouseClickEnum.Right;
		}

		private void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (mouseClickEnum == MouseClickEnum.Right)
			{
				mouseClickEnum = MouseClickEnum.None;
			}
		}

		private void OnPreviewMouseMove(object sender, MouseEventArgs mouseEventArgs)
		{
			// Moving with the left button held releases the capture and clears the state, so the
			// selection change that follows goes through the timer path instead of being skipped.
			if (mouseClickEnum == MouseClickEnum.Left)
			{
				(sender as ListBox)?.ReleaseMouseCapture();
				mouseClickEnum = MouseClickEnum.None;
			}
		}

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			//If the mouse left/right button was pressed last, the click will toggle the selected item
			//and this will fire the event SelectionChanged. Then we do nothing here.
			if (mouseClickEnum == MouseClickEnum.Right || mouseClickEnum == MouseClickEnum.Left)
			{
				mouseClickEnum = MouseClickEnum.None;
				return;
			}

			//If SelectedItem but no DelayedSelectedItem we just selected an item for the first time
			//and our DelayedSelectedItem must be updated, else just delay the update of DelayedSelectedItem.
			if (DelayedSelectedItem == null)
			{
				TriggerDelayed();
			}
			else
			{
				// Restarting debounces the changes: three arrow-key presses 100 ms apart keep
				// resetting the timer, which fires 300 ms after the last press and publishes only
				// the third item.
				mouseClickEnum = MouseClickEnum.None;
				delayedTriggerTimer?.Stop();
				delayedTriggerTimer?.Start();
			}
		}

		/// <summary>
		/// Elapsed runs on a thread-pool thread, so TriggerDelayed is marshalled to the UI thread
		/// before it reads the list box; exceptions the IsNotFatal filter accepts are dropped
		/// there.
		/// </summary>
		private void DelayedTriggerTimerOnElapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				Dispatcher.Invoke(TriggerDelayed);
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
			}
		}
	}
}
