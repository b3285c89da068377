/*
 * Pauses a two-way bound flag while the owning window is minimized and puts back the earlier value
 * when the window leaves that state. On Loaded the behavior finds the host window, records whether
 * it starts minimized and subscribes to StateChanged, and Unloaded unsubscribes. The state handler
 * saves IsPaused before forcing it true, and restores the saved value only on the transition out
 * of minimized, which isMinimized tracks.
 */
using System;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.LiveView.Views.Private.UI.Sequence
{
	public class PauseWhenMinimizedBehavior : BehaviorBase<FrameworkElement>
	{
		private bool savedIsPaused;
		private bool isMinimized;
		private Window ownerWindow;

		public bool IsPaused
		{
			get => (bool) GetValue(IsPausedProperty);
			set => SetValue(IsPausedProperty, value);
		}

		protected override void Initialize()
		{
			base.Initialize();

			AssociatedObject.Loaded += OnLoaded;
			AssociatedObject.Unloaded += OnUnloaded;
		}

		protected override void Uninitialize()
		{
			AssociatedObject.Loaded -= OnLoaded;
			AssociatedObject.Unloaded -= OnUnloaded;
			base.Uninitialize();
		}

		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			ownerWindow = Window.GetWindow(AssociatedObject);
			if (ownerWindow != null)
			{
				// If the window is already minimized at load, nothing has been saved yet, so
				// restoring it writes the default false.
				isMinimized = ownerWindow.WindowState == WindowState.Minimized;
				ownerWindow.StateChanged += OwnerWindowOnStateChanged;
			}
		}

		private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
		{
			if (ownerWindow != null)
			{
				ownerWindow.StateChanged -= OwnerWindowOnStateChanged;
			}
		}

		private void OwnerWindowOnStateChanged(object sender, EventArgs eventArgs)
		{
			var ownerWindowState = ownerWindow.WindowState;
			// Example: IsPaused false, minimize, so saved is false and IsPaused becomes true;
			// restore, and IsPaused is false again.
			if (ownerWindowState != WindowState.Minimized && isMinimized)
			{
				IsPaused = savedIsPaused;
			}
			else if (ownerWindowState == WindowState.Minimized)
			{
				savedIsPaused = IsPaused;
				IsPaused = true;
			}
			isMinimized = ownerWindowState == WindowState.Minimized;
		}

		public static readonly DependencyProperty IsPausedProperty = DependencyProperty.Register(
			"IsPaused",
			typeof(bool),
			typeof(PauseWhenMinimizedBehavior),
			new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });
	}
}
