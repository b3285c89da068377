/*
 * Maps camera PTZ hotkeys onto seven Action delegates that the host view binds, for views that
 * dewarp remotely. The view receives hotkeys only while IsEnabled is true and the associated
 * element is loaded. Initialize and OnLoaded add the subscription to the camera hotkey service.
 * OnUnloaded and OnIsEnabledChanged remove it and cancel the continuous hotkey service's
 * operation. Directional and zoom hotkeys go to that service with a callback that runs the bound
 * Action through the dispatcher, while restore zoom runs its Action once.
 */
using System;
using System.Windows;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey.Settings;
using Client.Views.Navigation.Hotkey;

namespace Client.Views.Cameras.Private.Modules.Behaviors
{
	/// <summary>
	/// Attach this behavior to ImmersiveRenderControl whose streaming method is using remote dewraping
	/// </summary>
	/// <remarks>
	/// only triggers handlers based on hotkey name
	/// </remarks>
	public class HotkeyDewarpPtzBehavior : BehaviorBase<FrameworkElement>
	{
		/// <summary>
		/// Defaults to false, so no hotkey reaches the bound actions until IsEnabled is set; every
		/// change goes through OnIsEnabledChanged, which keeps the subscription in step with the
		/// value.
		/// </summary>
		public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
			"IsEnabled", typeof(bool), typeof(HotkeyDewarpPtzBehavior), new PropertyMetadata(false, OnIsEnabledChanged));

		/// <summary>
		/// The seven Action properties have no default and no change callback; an unbound one stays
		/// null, and its hotkey is still marked handled but does nothing.
		/// </summary>
		public static readonly DependencyProperty DewarpZoomInProperty = DependencyProperty.Register(
			"DewarpZoomIn", typeof(Action), typeof(HotkeyDewarpPtzBehavior));

		public static readonly DependencyProperty DewarpZoomOutProperty = DependencyProperty.Register(
			"DewarpZoomOut", typeof(Action), typeof(HotkeyDewarpPtzBehavior));

		public static readonly DependencyProperty DewarpResetZoomProperty = DependencyProperty.Register(
			"DewarpResetZoom", typeof(Action), typeof(HotkeyDewarpPtzBehavior));

		public static readonly DependencyProperty DewarpPanLeftProperty = DependencyProperty.Register(
			"DewarpPanLeft", typeof(Action), typeof(HotkeyDewarpPtzBehavior));

		public static readonly DependencyProperty DewarpPanRightProperty = DependencyProperty.Register(
			"DewarpPanRight", typeof(Action), typeof(HotkeyDewarpPtzBehavior));

		public static readonly DependencyProperty DewarpTiltUpProperty = DependencyProperty.Register(
			"DewarpTiltUp", typeof(Action), typeof(HotkeyDewarpPtzBehavior));

		public static readonly DependencyProperty DewarpTiltDownProperty = DependencyProperty.Register(
			"DewarpTiltDown", typeof(Action), typeof(HotkeyDewarpPtzBehavior));

		/// <summary>
		/// Mandatory for activation/deactivation of the behavior
		/// </summary>
		public bool IsEnabled
		{
			get { return (bool)GetValue(IsEnabledProperty); }
			set { SetValue(IsEnabledProperty, value); }
		}

		public Action DewarpZoomIn
		{
			get { return (Action)GetValue(DewarpZoomInProperty); }
			set { SetValue(DewarpZoomInProperty, value); }
		}

		public Action DewarpZoomOut
		{
			get { return (Action)GetValue(DewarpZoomOutProperty); }
			set { SetValue(DewarpZoomOutProperty, value); }
		}

		public Action DewarpResetZoom
		{
			get { return (Action)GetValue(DewarpResetZoomProperty); }
			set { SetValue(DewarpResetZoomProperty, value); }
		}

		public Action DewarpPanLeft
		{
			get { return (Action)GetValue(DewarpPanLeftProperty); }
			set { SetValue(DewarpPanLeftProperty, value); }
		}

		public Action DewarpPanRight
		{
			get { return (Action)GetValue(DewarpPanRightProperty); }
			set { SetValue(DewarpPanRightProperty, value); }
		}

		public Action DewarpTiltUp
		{
			get { return (Action)GetValue(DewarpTiltUpProperty); }
			set { SetValue(DewarpTiltUpProperty, value); }
		}

		public Action DewarpTiltDown
		{
			get { return (Action)GetValue(DewarpTiltDownProperty); }
			set { SetValue(DewarpTiltDownProperty, value); }
		}

		/// <summary>
		/// Both services are resolved once in the constructor, so they stay fixed for the life of
		/// the behavior and do not follow the bound properties.
		/// </summary>
		private readonly ICameraHotkeyService cameraHotkeyService;
		private readonly Application.Hotkey.IHotkeyContinuousService hotkeyContinuousService;

		public HotkeyDewarpPtzBehavior()
		{
			cameraHotkeyService = ServiceResolver.Resolve<ICameraHotkeyService>();
			hotkeyContinuousService = ServiceResolver.Resolve<Application.Hotkey.IHotkeyContinuousService>();
		}

		protected override void Initialize()
		{
			base.Initialize();

			// Loaded and Unloaded are hooked here, not in the constructor, because
			// AssociatedObject is only available once the behavior is attached.
			AssociatedObject.Loaded += OnLoaded;
			AssociatedObject.Unloaded += OnUnloaded;

			// An element that was already loaded when the behavior was attached will not raise
			// Loaded again, so OnLoaded is called directly to make the subscription.
			if (AssociatedObject.IsLoaded)
				OnLoaded(this, new RoutedEventArgs());
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();

			AssociatedObject.Loaded -= OnLoaded;
			AssociatedObject.Unloaded -= OnUnloaded;
		}

		/// <summary>
		/// Cancels first, so an operation still running for a held key stops when the element
		/// leaves the tree, then drops the subscription; Loaded adds it back later if IsEnabled is
		/// still true.
		/// </summary>
		private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
		{
			CancelPtzOperations();
			cameraHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Checking IsEnabled keeps a disabled behavior unsubscribed across load cycles.
			if (IsEnabled)
				cameraHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
		}

		private void CancelPtzOperations()
		{
			hotkeyContinuousService.CancelOperation();
		}

		/// <summary>
		/// Hotkeys with other names fall through untouched and stay unhandled for other listeners.
		/// </summary>
		private void OnHotkeyTriggered(object sender, Application.Hotkey.HotkeyEventArgs e)
		{
			switch (e.Name)
			{
					// Each directional and zoom case marks the event handled, then passes the
					// hotkey name, a callback and 100 to DoWhileAsync; the callback uses
					// Dispatcher.Invoke so the Action runs on this behavior's UI thread whatever
					// thread calls it, and ?. skips an unbound Action.
					case HotkeyName.PtzPanLeft:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanLeft, () =>
					{
						Dispatcher.Invoke(() => DewarpPanLeft?.Invoke());
					}, 100);
					break;

				case HotkeyName.PtzPanRight:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanRight, () =>
					{
						Dispatcher.Invoke(() => DewarpPanRight?.Invoke());
					}, 100);
					break;

				case HotkeyName.PtzTiltDown:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltDown, () =>
					{
						Dispatcher.Invoke(() => DewarpTiltDown?.Invoke());
					}, 100);
					break;

				case HotkeyName.PtzTiltUp:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltUp, () =>
					{
						Dispatcher.Invoke(() => DewarpTiltUp?.Invoke());
					}, 100);
					break;

				case HotkeyName.PtzZoomIn:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomIn, () =>
					{
						Dispatcher.Invoke(() => DewarpZoomIn?.Invoke());
					}, 100);
					break;

				case HotkeyName.PtzZoomOut:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomOut, () =>
					{
						Dispatcher.Invoke(() => DewarpZoomOut?.Invoke());
					}, 100);
					break;

				// Restore zoom is a single step, so its Action is invoked once through the
				// dispatcher instead of going to the continuous service.
				case HotkeyName.PtzRestoreZoom:
					Dispatcher.Invoke(() => DewarpResetZoom?.Invoke());
					e.SetHandled();
					break;
			}
		}

		private static void OnIsEnabledChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			HotkeyDewarpPtzBehavior hotkeyDewarpPtzBehavior = o as HotkeyDewarpPtzBehavior;
			if (e.NewValue == null ||
			    hotkeyDewarpPtzBehavior == null)
				return;

			// Any current subscription is removed first, so setting true twice leaves one handler
			// and setting false leaves none.
			hotkeyDewarpPtzBehavior.cameraHotkeyService.HotkeyTriggered -= hotkeyDewarpPtzBehavior.OnHotkeyTriggered;

			if ((bool)e.NewValue)
			{
				// Subscribes only when the element is already loaded; otherwise control falls
				// through to the cancel below, and OnLoaded subscribes later because IsEnabled is
				// then true.
				if (hotkeyDewarpPtzBehavior.AssociatedObject?.IsLoaded ?? false)
				{
					hotkeyDewarpPtzBehavior.cameraHotkeyService.HotkeyTriggered += hotkeyDewarpPtzBehavior.OnHotkeyTriggered;
					return;
				}
			}

			// Reached on disable, or on enable before the element is loaded; in both cases it
			// cancels the continuous service's operation.
			hotkeyDewarpPtzBehavior.CancelPtzOperations();
		}
	}
}
