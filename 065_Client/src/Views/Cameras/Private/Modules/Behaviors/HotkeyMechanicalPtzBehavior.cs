/*
 * Drives a mechanical PTZ camera from hotkeys by sending continuous pan, tilt and zoom speeds
 * through the PTZ command service. A PTZ key press starts one background loop, guarded by isActive
 * and cancelled through cts. The loop polls the pressed-key service, sends a command only when a
 * speed changes, and ends once every key is released, sending zero speeds as it exits. The hotkey
 * subscription follows IsEnabled and the element's loaded state, and a change to Camera also stops
 * the camera or re-subscribes. Preset and restore-zoom hotkeys send a single command on the UI
 * thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.DependencyInjection;
using Client;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.ViewSettings;
using Client.LiveView.Ptz;
using Client.Views.Navigation.Hotkey;
using Telvonex.UI.Mvvm;

namespace Client.Views.Cameras.Private.Modules.Behaviors
{
	/// <remarks>
	/// only triggers handlers based on hotkey name
	/// </remarks>
	public class HotkeyMechanicalPtzBehavior : BehaviorBase<FrameworkElement>
	{
		public static readonly DependencyProperty CameraProperty = DependencyProperty.Register(
			"Camera", typeof(CameraModel),
			typeof(HotkeyMechanicalPtzBehavior),
			new PropertyMetadata(null, OnCameraChanged));

		public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
			"IsEnabled", typeof(bool), typeof(HotkeyMechanicalPtzBehavior), new PropertyMetadata(false, OnIsEnabledChanged));

		/// <summary>
		/// ZoomSpeed is the magnitude sent for zoom in and out. PanTiltSpeed is both the pan and
		/// tilt magnitude and the polling delay passed to TaskEx.Delay in DoPtzActionAsync.
		/// </summary>
		private const int ZoomSpeed = 100;
		private const int PanTiltSpeed = 50;

		private readonly ICameraHotkeyService cameraHotkeyService;
		private readonly IPtzCommandService ptzCommandService;
		private readonly IPressedHotkeyService hotkeyService;

		/// <summary>
		/// cts belongs to the current polling loop and is replaced for each new loop; isActive is
		/// true from the key event that starts a loop until that loop's finally block runs.
		/// </summary>
		private CancellationTokenSource cts;
		private bool isActive;

		public HotkeyMechanicalPtzBehavior()
		{
			cameraHotkeyService = ServiceResolver.Resolve<ICameraHotkeyService>();
			hotkeyService = ServiceResolver.Resolve<IPressedHotkeyService>();
			ptzCommandService = ServiceResolver.Resolve<IPtzCommandService>();
		}

		public CameraModel Camera
		{
			get { return (CameraModel)GetValue(CameraProperty); }
			set { SetValue(CameraProperty, value); }
		}

		/// <summary>
		/// Mandatory for activation/deactivation of the behavior
		/// </summary>
		public bool IsEnabled
		{
			get { return (bool) GetValue(IsEnabledProperty); }
			set { SetValue(IsEnabledProperty, value); }
		}		

		protected override void Initialize()
		{
			base.Initialize();

			AssociatedObject.Loaded += OnLoaded;
			AssociatedObject.Unloaded += OnUnloaded;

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
		/// Cancelling ends the polling loop, whose finally block sends zero speeds, before the
		/// hotkey subscription is dropped.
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

		/// <summary>
		/// The running loop holds its own copy of the token, so cancelling before disposing still
		/// reaches it; clearing cts lets the next key press create a new source.
		/// </summary>
		private void CancelPtzOperations()
		{
			cts?.Cancel();
			cts?.Dispose();
			cts = null;
		}

		private void OnHotkeyTriggered(object sender, HotkeyNavigateEventArgs e)
		{
			switch (e.Name)
			{
					// Parameter is cast to int and used as a preset index; an index at or above
					// the preset count sends nothing, and this case leaves the event unhandled.
					case HotkeyName.GotoPresetByIndex:
					Dispatcher.Invoke(() =>
					{
						var index = (int)e.Parameter;
						if (index < Camera.PtzPresets.Count)
						{
							var preset = Camera.PtzPresets[index];
							ptzCommandService.GotoPreset(Camera, preset.Name, preset.Token, false);
						}
					});
					break;

				case HotkeyName.PtzPanLeft:
				case HotkeyName.PtzPanRight:
				case HotkeyName.PtzTiltDown:
				case HotkeyName.PtzTiltUp:
				case HotkeyName.PtzZoomIn:
				case HotkeyName.PtzZoomOut:
					// While a loop is running, further PTZ key events return here without being
					// marked handled, because that loop already reads every PTZ key from the
					// pressed-key service on each pass.
					if (isActive)
						break;

					isActive = true;
					e.SetHandled();

					// Any previous source is cancelled and disposed before a fresh one is made for
					// the new loop.
					cts?.Cancel();
					cts?.Dispose();
					cts = new CancellationTokenSource();
					var token = cts.Token;
					// The loop runs on the thread pool so polling does not block the UI thread;
					// each command inside it is sent back to the UI thread with Dispatcher.Invoke.
					Task.Run(() => DoPtzActionAsync(token)).FailOnFaulted();
					break;

				case HotkeyName.PtzRestoreZoom:
					// Restore zoom sends one continuous zoom at -ZoomSpeed, that is -100, and
					// starts no loop.
					Dispatcher.Invoke(() => ptzCommandService.ContinuousZoom(Camera, -ZoomSpeed));
					e.SetHandled();
					break;
			}

		}

		/// <summary>
		/// Sends zero speeds for zoom and for pan and tilt in a single dispatcher call.
		/// </summary>
		private void Stop()
		{
			Dispatcher.Invoke(() =>
			{
				ptzCommandService.ContinuousZoom(Camera, 0);
				ptzCommandService.ContinuousPanAndTilt(Camera, 0, 0);
			});
		}

		private async Task DoPtzActionAsync(CancellationToken ct)
		{
			// The starting speeds are non-zero so the loop body runs at least once; the old values
			// start at zero so the first non-zero reading is sent.
			var zoomSpeed = ZoomSpeed;
			var tiltSpeed = PanTiltSpeed;
			var panSpeed = PanTiltSpeed;
			var oldZoomSpeed = 0;
			var oldTiltSpeed = 0;
			var oldPanSpeed = 0;

			try
			{
				while (!ct.IsCancellationRequested && (panSpeed != 0 || tiltSpeed != 0 || zoomSpeed != 0))
				{
					// Only one key of each opposing pair counts: left wins over right, up over
					// down, in over out. For example, holding left gives pan -50, tilt 0 and zoom
					// 0, so the pan change sends (-50, 0) while zoom stays 0 and sends nothing.
					if (hotkeyService.IsPressed(HotkeyName.PtzPanLeft))
						panSpeed = -PanTiltSpeed;
					else if (hotkeyService.IsPressed(HotkeyName.PtzPanRight))
						panSpeed = PanTiltSpeed;
					else panSpeed = 0;

					if (hotkeyService.IsPressed(HotkeyName.PtzTiltUp))
						tiltSpeed = PanTiltSpeed;
					else if (hotkeyService.IsPressed(HotkeyName.PtzTiltDown))
						tiltSpeed = -PanTiltSpeed;
					else tiltSpeed = 0;

					if (hotkeyService.IsPressed(HotkeyName.PtzZoomIn))
						zoomSpeed = ZoomSpeed;
					else if (hotkeyService.IsPressed(HotkeyName.PtzZoomOut))
						zoomSpeed = -ZoomSpeed;
					else zoomSpeed = 0;

					// Pan and tilt share one command, so a change in either resends both; copying
					// them into locals fixes the values the dispatcher lambda captures.
					if (panSpeed != oldPanSpeed || tiltSpeed != oldTiltSpeed)
					{
						oldPanSpeed = panSpeed;
						oldTiltSpeed = tiltSpeed;
						var pan = panSpeed;
						var tilt = tiltSpeed;
						Dispatcher.Invoke(() => ptzCommandService.ContinuousPanAndTilt(Camera, pan, tilt));
					}

					if (zoomSpeed != oldZoomSpeed)
					{
						oldZoomSpeed = zoomSpeed;
						var zoom = zoomSpeed;
						Dispatcher.Invoke(() => ptzCommandService.ContinuousZoom(Camera, zoom));
					}

					// Once every key reads as released, the zero speeds are sent and all three
					// speeds are 0, so the loop condition ends the loop after this wait.
					await TaskEx.Delay(PanTiltSpeed, ct);
				}
			}
			catch (OperationCanceledException)
			{
			}
			finally
			{
				// Runs on both normal exit and cancellation: clearing isActive lets the next key
				// press start a loop, and Stop leaves the camera at zero speeds.
				isActive = false;
				Stop();
			}
		}

		private static void OnCameraChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			var behavior = o as HotkeyMechanicalPtzBehavior;
			if (behavior == null)
				return;

			// When Camera is cleared while enabled and loaded, the handler is removed and zero
			// speeds go to the old camera taken from OldValue, since Camera already reads null.
			if (e.NewValue == null && e.OldValue != null && behavior.IsEnabled)
			{
				if (behavior.AssociatedObject?.IsLoaded ?? false)
				{
					behavior.cameraHotkeyService.HotkeyTriggered -= behavior.OnHotkeyTriggered;

					var camera = e.OldValue as CameraModel;
					behavior.ptzCommandService.ContinuousZoom(camera, 0);
					behavior.ptzCommandService.ContinuousPanAndTilt(camera, 0, 0);
				}
			}
			else if (e.NewValue != null && behavior.IsEnabled)
			{
				// A new camera is picked up only when the element is loaded and no loop is
				// running; removing the handler before adding it leaves exactly one.
				if (!(behavior.AssociatedObject?.IsLoaded ?? false) || behavior.isActive)
					return;

				behavior.cameraHotkeyService.HotkeyTriggered -= behavior.OnHotkeyTriggered;
				behavior.cameraHotkeyService.HotkeyTriggered += behavior.OnHotkeyTriggered;
			}
		}

		private static void OnIsEnabledChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			HotkeyMechanicalPtzBehavior hotkeyMechanicalPtzBehavior = o as HotkeyMechanicalPtzBehavior;
			if (e.NewValue == null ||
				hotkeyMechanicalPtzBehavior == null)
				return;

			// Unsubscribes first and subscribes again only if enabled and loaded; every other path
			// cancels the loop, whose finally block then stops the camera.
			hotkeyMechanicalPtzBehavior.cameraHotkeyService.HotkeyTriggered -= hotkeyMechanicalPtzBehavior.OnHotkeyTriggered;

			if ((bool) e.NewValue)
			{
				if (hotkeyMechanicalPtzBehavior.AssociatedObject?.IsLoaded ?? false)
				{
					hotkeyMechanicalPtzBehavior.cameraHotkeyService.HotkeyTriggered += hotkeyMechanicalPtzBehavior.OnHotkeyTriggered;
					return;
				}
			}

			hotkeyMechanicalPtzBehavior.CancelPtzOperations();
		}	
	}
}
