/*
 * Drives digital PTZ from camera hotkeys by calling the resolved digital PTZ service with the
 * associated element. The lifecycle matches the dewarp behavior: hotkeys arrive only while
 * IsEnabled is true and the element is loaded. Unloading or disabling cancels the continuous
 * hotkey service's operation. Whenever the bound StreamController changes, it is copied into the
 * digital PTZ service. Directional and zoom hotkeys go to the continuous service with a callback
 * that calls the PTZ service through the dispatcher, while restore zoom calls it once.
 */
using System.Windows;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.LiveView.Ptz;
using Client.Views.Navigation.Hotkey;
using Client.Views.Cameras.Private.Modules.Helpers;

namespace Client.Views.Cameras.Private.Modules.Behaviors
{
	/// <remarks>
	/// only triggers handlers based on hotkey name
	/// </remarks>
	public class HotkeyDigitalPtzBehavior : BehaviorBase<FrameworkElement>
	{
		/// <summary>
		/// Has no default value, so OnStreamControllerChanged runs only when a controller is set or
		/// replaced.
		/// </summary>
		public static readonly DependencyProperty StreamControllerProperty = DependencyProperty.Register(
			"StreamController", typeof(IStreamController),
			typeof(HotkeyDigitalPtzBehavior),
			new PropertyMetadata(OnStreamControllerChanged));

		public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
			"IsEnabled", typeof(bool), typeof(HotkeyDigitalPtzBehavior), new PropertyMetadata(false, OnIsEnabledChanged));

		private readonly ICameraHotkeyService cameraHotkeyService;
		/// <summary>
		/// All three services are resolved once in the constructor and kept for the life of the
		/// behavior.
		/// </summary>
		private readonly IDigitalPtzService digitalPtzService;
		private readonly IHotkeyContinuousService hotkeyContinuousService;

		public HotkeyDigitalPtzBehavior()
		{
			cameraHotkeyService = ServiceResolver.Resolve<ICameraHotkeyService>();
			digitalPtzService = ServiceResolver.Resolve<IDigitalPtzService>();
			hotkeyContinuousService = ServiceResolver.Resolve<IHotkeyContinuousService>();
		}

		public IStreamController StreamController
		{
			get { return (IStreamController)GetValue(StreamControllerProperty); }
			set { SetValue(StreamControllerProperty, value); }
		}

		/// <summary>
		/// Mandatory for activation/deactivation of the behavior
		/// </summary>
		public bool IsEnabled
		{
			get { return (bool)GetValue(IsEnabledProperty); }
			set { SetValue(IsEnabledProperty, value); }
		}

		protected override void Initialize()
		{
			base.Initialize();

			AssociatedObject.Loaded += OnLoaded;
			AssociatedObject.Unloaded += OnUnloaded;

			// Covers attaching to an element that is already loaded, which will not raise Loaded
			// again.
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
		/// Cancels any running hotkey operation before unsubscribing; OnLoaded subscribes again if
		/// the element returns while IsEnabled is true.
		/// </summary>
		private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
		{
			CancelPtzOperations();
			cameraHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (IsEnabled)
				cameraHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
		}

		private void CancelPtzOperations()
		{
			hotkeyContinuousService.CancelOperation();
		}

		/// <summary>
		/// Hotkey names not listed here are left alone and are not marked handled.
		/// </summary>
		private void OnHotkeyTriggered(object sender, Application.Hotkey.HotkeyEventArgs e)
		{
			switch (e.Name)
			{
				// Each directional case passes the hotkey name, a callback and 50 to DoWhileAsync.
				// The callback calls PanAndTilt with the element: the first argument follows the
				// tilt keys (down 1, up -1) and the second follows the pan keys (left -1, right
				// 1).
				case HotkeyName.PtzPanLeft:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanLeft, () =>
					{
						Dispatcher.Invoke(() => digitalPtzService.PanAndTilt(0, -1, AssociatedObject));
					}, 50);
					break;

				case HotkeyName.PtzPanRight:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanRight, () =>
					{
						Dispatcher.Invoke(() => digitalPtzService.PanAndTilt(0, 1, AssociatedObject));
					}, 50);
					break;

				case HotkeyName.PtzTiltDown:
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltDown, () =>
					{
						Dispatcher.Invoke(() => digitalPtzService.PanAndTilt(1, 0, AssociatedObject));
					}, 50);
					e.SetHandled();
					break;

				case HotkeyName.PtzTiltUp:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltUp, () =>
					{
						Dispatcher.Invoke(() => digitalPtzService.PanAndTilt(-1, 0, AssociatedObject));
					}, 50);
					break;

				// Zoom in and zoom out follow the same pattern, passing the element to ZoomIn or
				// ZoomOut inside the dispatcher call.
				case HotkeyName.PtzZoomIn:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomIn, () =>
					{
						Dispatcher.Invoke(() => digitalPtzService.ZoomIn(AssociatedObject));
					}, 50);
					break;

				case HotkeyName.PtzZoomOut:
					e.SetHandled();
					hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomOut, () =>
					{
						Dispatcher.Invoke(() => digitalPtzService.ZoomOut(AssociatedObject));
					}, 50);
					break;

				// RestoreZoom takes no element and runs once through the dispatcher rather than
				// through the continuous service.
				case HotkeyName.PtzRestoreZoom:
					Dispatcher.Invoke(() => digitalPtzService.RestoreZoom());
					e.SetHandled();
					break;
			}
		}

		private static void OnStreamControllerChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			HotkeyDigitalPtzBehavior hotkeyDigitalPtzBehavior = o as HotkeyDigitalPtzBehavior;
			if (hotkeyDigitalPtzBehavior == null)
				return;

			// A null value, or one that is not an IStreamController, sets the service's
			// StreamController to null.
			hotkeyDigitalPtzBehavior.digitalPtzService.StreamController = args.NewValue as IStreamController;
		}

		private static void OnIsEnabledChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			HotkeyDigitalPtzBehavior hotkeyDigitalPtzBehavior = o as HotkeyDigitalPtzBehavior;
			if (e.NewValue == null ||
				hotkeyDigitalPtzBehavior == null)
				return;

			// Unsubscribing first keeps at most one handler. The subscription is added here only
			// if the element is loaded, otherwise OnLoaded adds it later, and every path that does
			// not subscribe cancels the running operation.
			hotkeyDigitalPtzBehavior.cameraHotkeyService.HotkeyTriggered -= hotkeyDigitalPtzBehavior.OnHotkeyTriggered;

			if ((bool)e.NewValue)
			{
				if (hotkeyDigitalPtzBehavior.AssociatedObject?.IsLoaded ?? false)
				{
					hotkeyDigitalPtzBehavior.cameraHotkeyService.HotkeyTriggered += hotkeyDigitalPtzBehavior.OnHotkeyTriggered;
					return;
				}
			}

			hotkeyDigitalPtzBehavior.CancelPtzOperations();
		}
	}
}
