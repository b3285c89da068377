/*
 * Maps hotkeys to mechanical PTZ commands on the bound camera through the PTZ service. It listens
 * for hotkeys only while the element is loaded, and it ignores them unless enabled and either
 * active or allowed by the JoystickBackgroundControl setting. Pan, tilt and zoom hotkeys start one
 * background loop. The loop polls which keys are held and sends speed changes until nothing is
 * pressed or it is cancelled, and then it sends stops. Focus, preset, autofocus and restore-zoom
 * hotkeys call the service directly. Focus repeats through the continuous hotkey service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Common.UI.Customization;

namespace Client.Common.UI.Controls.Streaming.Behaviors;

public class HotkeyMechanicalPtzBehavior : BehaviorBase<FrameworkElement>
{
    public static readonly DependencyProperty CameraProperty =
        DependencyProperty.Register(nameof(Camera), typeof(CameraModel), typeof(HotkeyMechanicalPtzBehavior),
            new PropertyMetadata(default(CameraModel), OnCameraChangedCallback));

    /// <summary>
    /// IsEnabled defaults to false, so hotkeys are ignored until it is bound true. IsActive
    /// defaults to true.
    /// </summary>
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(HotkeyMechanicalPtzBehavior), new PropertyMetadata(false));

    public static readonly DependencyProperty IsActiveProperty =
        DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(HotkeyMechanicalPtzBehavior), new PropertyMetadata(true));

    /// <summary>
    /// Zoom speed for the directional loop and for restore-zoom, where it is used negated.
    /// </summary>
    private const int ZoomSpeed = 100;

    /// <summary>
    /// Used as the pan/tilt speed magnitude and also as the loop's poll delay in milliseconds.
    /// </summary>
    private const int PanTiltSpeed = 50;

    /// <summary>
    /// Focus step for FocusFar and, negated, for FocusNear.
    /// </summary>
    private const int FocusFactor = 200;

    private readonly IDispatcherService dispatcherService;

    private readonly IPtzService ptzService;

    private readonly IHotkeyService hotkeyService;

    private readonly IPressedHotkeyService pressedHotkeyService;

    private readonly IHotkeyContinuousService hotkeyContinuousService;

    private readonly ICustomizationClientSettings clientSettings;

    /// <summary>
    /// Cancels the running pan/tilt/zoom loop. It is replaced for each new loop and set to null on
    /// unload.
    /// </summary>
    private CancellationTokenSource cts;

    /// <summary>
    /// True while a directional loop runs. Directional hotkeys arriving meanwhile are ignored,
    /// because the running loop already polls every direction key.
    /// </summary>
    private bool isExecuting;

    private readonly ILog log = Log.Create();

    public HotkeyMechanicalPtzBehavior()
    {
        dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
        ptzService = ServiceResolver.Resolve<IPtzService>();
        hotkeyService = ServiceResolver.Resolve<IHotkeyService>();
        pressedHotkeyService = ServiceResolver.Resolve<IPressedHotkeyService>();
        hotkeyContinuousService = ServiceResolver.Resolve<IHotkeyContinuousService>();
        clientSettings = ServiceResolver.Resolve<ICustomizationClientSettings>();
    }

    public CameraModel Camera
    {
        // Read through the UI dispatcher because the directional loop runs on a thread-pool
        // thread, and a DependencyObject's value may only be read on its owning thread.
        get => dispatcherService.DispatchOnUIThread(() => (CameraModel)GetValue(CameraProperty));
        set => SetValue(CameraProperty, value);
    }

    public bool IsEnabled
    {
        get => (bool)GetValue(IsEnabledProperty);
        set => SetValue(IsEnabledProperty, value);
    }

    public bool IsActive
    {
        get => (bool)GetValue(IsActiveProperty);
        set => SetValue(IsActiveProperty, value);
    }

    protected override void Initialize()
    {
        base.Initialize();

        AssociatedObject.Loaded += OnLoaded;
        AssociatedObject.Unloaded += OnUnloaded;

        // Subscribes at once if the element was already loaded when attached, because Loaded will
        // not fire again for it.
        if (AssociatedObject.IsLoaded)
        {
            OnLoaded(this, new RoutedEventArgs());
        }
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();

        AssociatedObject.Loaded -= OnLoaded;
        AssociatedObject.Unloaded -= OnUnloaded;
    }

    private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
    {
        // Ends any running pan/tilt/zoom loop. Its finally block sends the stops.
        CancelPtzOperations();

        hotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        hotkeyService.HotkeyTriggered += OnHotkeyTriggered;
    }

    private void CancelPtzOperations()
    {
        cts?.Cancel();
        cts?.Dispose();
        cts = null;
    }

    private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
    {
        // Hotkeys pass only when enabled and when either the view is active or background joystick
        // control is allowed. The same rule is used in HandleCameraChanged.
        if (!IsEnabled || (!IsActive && !clientSettings.JoystickBackgroundControl))
        {
            log.Trace(() => $"Hotkey '{e.Name}' ignored: IsEnabled={IsEnabled}, IsActive={IsActive}, JoystickBackgroundControl={clientSettings.JoystickBackgroundControl}");
            return;
        }

        switch (e.Name)
        {
            case HotkeyName.PtzZoomIn:
            case HotkeyName.PtzZoomOut:
            case HotkeyName.PtzPanLeft:
            case HotkeyName.PtzPanRight:
            case HotkeyName.PtzTiltUp:
            case HotkeyName.PtzTiltDown:
            {
                if (isExecuting)
                {
                    log.Trace(() => $"Hotkey '{e.Name}' ignored: PTZ action already executing");
                    return;
                }

                // The flag is set before the loop starts, so a second key press raised in the
                // meantime is turned away. The finally block in DoPtzActionAsync clears it.
                isExecuting = true;
                e.SetHandled();
                cts?.Cancel();
                cts?.Dispose();
                cts = new CancellationTokenSource();

                var token = cts.Token;
                // Runs the polling loop on the thread pool. The token is captured now, so a later
                // replacement of cts does not affect this loop.
                Task.Run(() => DoPtzActionAsync(token)).CrashOnFaulted();
                break;
            }
            case HotkeyName.PtzRestoreZoom:
            {
                // Restore-zoom is a single continuous zoom command at -ZoomSpeed, with no stop
                // sent from here.
                ptzService.TryContinuousZoomAsync(Camera, -ZoomSpeed).CrashOnFaulted();
                e.SetHandled();
                break;
            }
            case HotkeyName.GotoPresetByIndex:
            {
                // The hotkey parameter is treated as a zero-based preset index. Out-of-range
                // indexes mark the hotkey handled but send nothing.
                if ((int)e.Parameter < Camera.PtzPresets.Count)
                {
                    var preset = Camera.PtzPresets[(int)e.Parameter];
                    ptzService.TryGotoPresetAsync(Camera, preset.Name, preset.Token).CrashOnFaulted();
                }

                e.SetHandled();
                break;
            }
            case HotkeyName.FocusFar:
            {
                e.SetHandled();
                // Focus keeps calling TryFocusAsync with +FocusFactor while the continuous hotkey
                // service runs the loop for FocusFar. ZoomSpeed is passed as the third argument.
                hotkeyContinuousService.DoWhileAsync(HotkeyName.FocusFar, () => ptzService.TryFocusAsync(Camera, FocusFactor).CrashOnFaulted(),
                    ZoomSpeed).CrashOnFaulted();
                break;
            }
            case HotkeyName.FocusNear:
            {
                e.SetHandled();
                hotkeyContinuousService.DoWhileAsync(HotkeyName.FocusNear, () => ptzService.TryFocusAsync(Camera, -FocusFactor).CrashOnFaulted(),
                    ZoomSpeed).CrashOnFaulted();
                break;
            }
            case HotkeyName.AutoFocus:
            {
                ptzService.TryAutofocusAsync(Camera, WindowsClientApi.Video.Ptz.OnOff.On).CrashOnFaulted();
                e.SetHandled();
                break;
            }
        }
    }

    /// <summary>
    /// Only the zoom is stopped here. Pan/tilt stops are sent separately in DoPtzActionAsync.
    /// </summary>
    private void Stop(CameraModel camera)
    {
        ptzService.TryContinuousZoomAsync(camera, 0).CrashOnFaulted();
    }

    private async Task DoPtzActionAsync(CancellationToken ct)
    {
        // Start speeds are non-zero so the while condition passes on the first pass. Old speeds
        // start at 0 so the first held direction counts as a change and is sent.
        int zoomSpeed = ZoomSpeed;
        int tiltSpeed = PanTiltSpeed;
        int panSpeed = PanTiltSpeed;
        int oldZoomSpeed = 0;
        int oldTiltSpeed = 0;
        int oldPanSpeed = 0;

        try
        {
            // For example, holding PanLeft gives pan -50, and (-50, 0) is sent once. Releasing the
            // key gives pan 0, so (0, 0) is sent. With all speeds at 0 the loop exits, and the
            // finally block sends the zoom stop.
            while (!ct.IsCancellationRequested && (panSpeed != 0 || tiltSpeed != 0 || zoomSpeed != 0))
            {
                // Left wins over right and up wins over down when both keys are held. The same
                // holds for zoom in over zoom out.
                if (pressedHotkeyService.IsPressed(HotkeyName.PtzPanLeft))
                {
                    panSpeed = -PanTiltSpeed;
                }
                else if (pressedHotkeyService.IsPressed(HotkeyName.PtzPanRight))
                {
                    panSpeed = PanTiltSpeed;
                }
                else
                {
                    panSpeed = 0;
                }

                if (pressedHotkeyService.IsPressed(HotkeyName.PtzTiltUp))
                {
                    tiltSpeed = PanTiltSpeed;
                }
                else if (pressedHotkeyService.IsPressed(HotkeyName.PtzTiltDown))
                {
                    tiltSpeed = -PanTiltSpeed;
                }
                else
                {
                    tiltSpeed = 0;
                }

                if (pressedHotkeyService.IsPressed(HotkeyName.PtzZoomIn))
                {
                    zoomSpeed = ZoomSpeed;
                }
                else if (pressedHotkeyService.IsPressed(HotkeyName.PtzZoomOut))
                {
                    zoomSpeed = -ZoomSpeed;
                }
                else
                {
                    zoomSpeed = 0;
                }

                // Commands are sent only when a speed changes, not on every 50 ms poll.
                if (panSpeed != oldPanSpeed || tiltSpeed != oldTiltSpeed)
                {
                    oldPanSpeed = panSpeed;
                    oldTiltSpeed = tiltSpeed;

                    // Copies into locals before sending.
                    int currentPan = panSpeed;
                    int currentTilt = tiltSpeed;
                    ptzService.TryContinuousPanAndTiltAsync(Camera, currentPan, currentTilt).CrashOnFaulted();
                }

                if (zoomSpeed != oldZoomSpeed)
                {
                    oldZoomSpeed = zoomSpeed;

                    int currentZoom = zoomSpeed;
                    ptzService.TryContinuousZoomAsync(Camera, currentZoom).CrashOnFaulted();
                }

                // The delay observes the token, so cancelling throws OperationCanceledException
                // here and ends the loop.
                await Task.Delay(PanTiltSpeed, ct);
            }
        }
        catch (OperationCanceledException)
        {
            // expected
        }
        finally
        {
            // Cleared so the next directional hotkey can start a new loop. The zoom stop is sent
            // on every exit path, including cancellation, and pan/tilt is stopped if still moving.
            isExecuting = false;
            // Pan/tilt stop is sent only if the last command sent was non-zero.
            if (oldPanSpeed != 0 || oldTiltSpeed != 0)
            {
                ptzService.TryContinuousPanAndTiltAsync(Camera, 0, 0).CrashOnFaulted();
            }

            Stop(Camera);
        }
    }

    private static void OnCameraChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
    {
        if (dependencyObject is HotkeyMechanicalPtzBehavior motionBlurBehavior)
        {
            motionBlurBehavior.HandleCameraChanged(eventArgs.NewValue as CameraModel, eventArgs.OldValue as CameraModel);
        }
    }

    /// <summary>
    /// The early return covers callbacks that arrive before attach or after detach.
    /// </summary>
    private void HandleCameraChanged(CameraModel newCamera, CameraModel oldCamera)
    {
        if (AssociatedObject == null)
        {
            return;
        }

        // Clearing the camera while input is allowed stops the zoom on the old camera, but only if
        // the element is loaded. No pan/tilt stop is sent here.
        if (newCamera == null && oldCamera != null && IsEnabled && (IsActive || clientSettings.JoystickBackgroundControl))
        {
            if (AssociatedObject.IsLoaded)
            {
                Stop(oldCamera);
            }
        }
    }
}
