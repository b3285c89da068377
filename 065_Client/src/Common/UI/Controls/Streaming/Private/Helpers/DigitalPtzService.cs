/*
 * Applies digital pan, tilt and zoom to a stream controller's video surface. Direct zooms step the
 * level through GetNextZoomLevel or GetNextZoomLevelLinear, clamped to 0.75–30. Keyboard pans and
 * tilts repeat on a background task that runs each step on the dispatcher until the main window's
 * KeyUp cancels the shared token source. MoveTo animates the center or zoom over DispatcherTimer
 * ticks using one of two weight curves, and ClampZoom triggers a bouncy return when the view
 * drifts outside the video. Initialize must run first so the timer's Tick drives the animation.
 * Surface pixels and element points are converted with PixelToPoint and PointToPixel.
 */
namespace Client.Common.UI.Controls.Streaming.Private.Helpers;


using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.UI;

using Client.Application.Hotkey;


internal interface IDigitalPtzService
{
    IStreamController? StreamController { get; }


    bool IsZoomedIn { get; }


    bool IsRepeating { get; set; }


    void Initialize();


    void Uninitialize();


    void SetStreamController(IStreamController? streamController);


    void Zoom(FrameworkElement element, Point center, double zoomFactor);


    void ZoomLinear(FrameworkElement element, Point center, double zoomFactor);


    void ZoomCenter(FrameworkElement element, double zoomFactor);


    void RestoreZoom();


    void ClampZoom(FrameworkElement element);


    void ZoomOut(FrameworkElement element);


    void ZoomIn(FrameworkElement element);


    void TiltUp(FrameworkElement element);


    void TiltDown(FrameworkElement element);


    void PanLeft(FrameworkElement element);


    void PanRight(FrameworkElement element);


    void PanAndTilt(int tilt, int pan, FrameworkElement element);


    void Move(Vector movement, FrameworkElement element);


    void MoveTo(FrameworkElement element, Point position, ZoomTranslation translation, bool enforce = false);


    void MoveTo(FrameworkElement element, float zoomValue, ZoomTranslation translation, bool enforce = false);


    Point GetCenter();
}


internal class DigitalPtzService : IDigitalPtzService
{
    /// <summary>
    /// Lower clamp for the zoom level, and also the pivot for the damping factor q in both
    /// zoom-step methods.
    /// </summary>
    private const float MinZoomFactor = 0.75f;
    /// <summary>
    /// Center and MoveTo treat a zoom level at or below this value as not zoomed and do not pan.
    /// </summary>
    private const float NoZoomFactor = 1.01f;
    private const float MaxZoomFactor = 30f;
    /// <summary>
    /// Fraction used both for zoom steps and for pan steps.
    /// </summary>
    private const double Weight = 0.02f;

    private readonly IZoomNotificationService zoomNotificationService;

    /// <summary>
    /// Per-tick shares of the animated move; they add up to 1.0, but the running sum peaks at 1.14
    /// on the tenth tick before settling, which gives the overshoot.
    /// </summary>
    private readonly double[] bounceCurve = { 0.01, 0.04, 0.07, 0.10, 0.14, 0.18, 0.21, 0.20, 0.14, 0.05, -0.05, -0.08, -0.04, 0.02, 0.01 };
    /// <summary>
    /// A symmetric curve whose shares add up to 1.0, half reached after the eighth of its sixteen
    /// ticks.
    /// </summary>
    private readonly double[] bellCurve = { 0.0005, 0.001, 0.0045, 0.016, 0.043, 0.0915, 0.1505, 0.193, 0.193, 0.1505, 0.0915, 0.043, 0.016, 0.0045, 0.001, 0.0005 };
    /// <summary>
    /// Pause between repeated pan or tilt steps while a key is held.
    /// </summary>
    private readonly TimeSpan triggerTime = TimeSpan.FromMilliseconds(5);
    private readonly DispatcherTimer zoomMovementTimer;
    private CancellationTokenSource? cts;
    private int zoomMovementTick;
    private Vector zoomMovementVector;
    private float zoomValueDelta;
    private ZoomTranslation zoomTranslation;


    public DigitalPtzService(IZoomNotificationService zoomNotificationService)
    {
        // With a 16 ms interval, a bell animation takes about 16 ticks (roughly a quarter second),
        // plus one final tick that stops the timer.
        zoomMovementTimer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 0, 16) };
        this.zoomNotificationService = zoomNotificationService;
        IsRepeating = true;
    }


    public IStreamController? StreamController { get; private set; }


    public bool IsZoomedIn => StreamController != null && StreamController.ZoomLevel > 1;


    public bool IsRepeating { get; set; }


    /// <summary>
    /// Only wires the Tick handler; without it the timer can start but nothing moves.
    /// </summary>
    public void Initialize()
    {
        zoomMovementTick = 0;
        zoomMovementTimer.Tick += ZoomMovementTimerTick;
    }


    public void Uninitialize()
    {
        zoomMovementTimer.Stop();
        zoomMovementTimer.Tick -= ZoomMovementTimerTick;
    }


    public void SetStreamController(IStreamController? streamController)
    {
        StreamController = streamController;
        if (StreamController == null)
        {
            return;
        }

        // Reports the new controller's current zoom so listeners start in sync with it.
        zoomNotificationService.Notify(streamController!.SurfaceId, streamController.ZoomLevel);
    }


    public void ZoomCenter(FrameworkElement element, double zoomFactor)
    {
        if (StreamController is null || element is null)
        {
            return;
        }

        // GetCenter gives surface pixels, but Zoom expects element points and converts back with
        // PointToPixel.
        Zoom(element, element.PixelToPoint(GetCenter()), zoomFactor);
    }


    public void Zoom(FrameworkElement element, Point center, double zoomFactor)
    {
        IStreamController? streamController = StreamController;
        if (streamController is null || element is null)
        {
            return;
        }

        // Zoom factor acts as a signed step, not a multiplier; the result comes from
        // GetNextZoomLevel and is already clamped.
        double? nextZoomLevel = GetNextZoomLevel(zoomFactor);
        if (nextZoomLevel is null)
        {
            return;
        }

        if (!streamController.ContainsPoint(center, element))
        {
            return;
        }

        // Listeners are notified of the new level before the controller applies it.
        zoomNotificationService.Notify(streamController.SurfaceId, nextZoomLevel.Value);
        streamController.Zoom(element.PointToPixel(center), nextZoomLevel.Value);
    }


    public void ZoomLinear(FrameworkElement element, Point center, double zoomFactor)
    {
        IStreamController? streamController = StreamController;
        if (streamController is null || element is null)
        {
            return;
        }

        if (!streamController.ContainsPoint(center, element))
        {
            return;
        }

        // Here the factor is a multiplier such as a pinch ratio, and the point check runs before
        // the level is computed.
        double? nextZoomLevel = GetNextZoomLevelLinear(zoomFactor);
        if (nextZoomLevel is null)
        {
            return;
        }

        zoomNotificationService.Notify(streamController.SurfaceId, nextZoomLevel.Value);
        streamController.Zoom(element.PointToPixel(center), nextZoomLevel.Value);
    }


    public void RestoreZoom()
    {
        IStreamController? streamController = StreamController;
        if (streamController is null)
        {
            return;
        }

        streamController.CenterZoom(1);
        zoomNotificationService.Notify(streamController.SurfaceId, 1);
    }


    public void ClampZoom(FrameworkElement element)
    {
        IStreamController? streamController = StreamController;
        if (streamController is null || element is null)
        {
            return;
        }

        // A level below 0.99 is animated back to 1 with a bounce; enforce overrides a running
        // animation and the not-zoomed guard in MoveTo.
        if (streamController.ZoomLevel - 1 < -0.01f)
        {
            MoveTo(element, 1f, ZoomTranslation.Bouncy, true);
            return;
        }

        // The view's middle is tested against the video area; if clamping moves it, the view
        // bounces back to the clamped point.
        Point mousePoint = element.PixelToPoint(GetCenter());
        Point clampedPoint = streamController.ClampToVideo(mousePoint, element);
        if (clampedPoint != mousePoint)
        {
            MoveTo(element, clampedPoint, ZoomTranslation.Bouncy, true);
        }
    }


    public void ZoomOut(FrameworkElement element)
    {
        if (StreamController == null || element == null)
        {
            return;
        }

        // At zoom 2, q is 1, so the level becomes 2 + 2 × 0.02 × (−2) = 1.92; ZoomIn gives 2.08
        // the same way.
        Zoom(element, element.PixelToPoint(GetCenter()), -2);
        ClampZoom(element);
    }


    public void ZoomIn(FrameworkElement element)
    {
        if (StreamController == null || element == null)
        {
            return;
        }

        Zoom(element, element.PixelToPoint(GetCenter()), 2);
        ClampZoom(element);
    }


    public void TiltUp(FrameworkElement element)
    {
        if (StreamController == null || element == null)
        {
            return;
        }

        // Must run before RepeatUntilCanceled, because it creates the token source whose token
        // that call receives.
        SubscribeToKeyUp();
        // Each repeated step pans by one GetNextPosition increment and then clamps, until key
        // release cancels the token.
        RepeatUntilCanceled(() =>
        {
            var point = GetNextPosition(0, -1);
            Center(point, element!);
            ClampZoom(element);
        }, cts!.Token);
    }


    public void TiltDown(FrameworkElement element)
    {
        if (StreamController == null || element == null)
        {
            return;
        }

        SubscribeToKeyUp();
        RepeatUntilCanceled(() =>
        {
            var point = GetNextPosition(0, 1);
            Center(point, element!);
            ClampZoom(element);
        }, cts!.Token);
    }


    public void PanRight(FrameworkElement element)
    {
        if (StreamController == null || element == null)
        {
            return;
        }

        SubscribeToKeyUp();
        RepeatUntilCanceled(() =>
        {
            var point = GetNextPosition(1, 0);
            Center(point, element!);
            ClampZoom(element);
        }, cts!.Token);
    }


    public void PanLeft(FrameworkElement element)
    {
        if (StreamController == null || element == null)
        {
            return;
        }

        SubscribeToKeyUp();
        RepeatUntilCanceled(() =>
        {
            var point = GetNextPosition(-1, 0);
            Center(point, element!);
            ClampZoom(element);
        }, cts!.Token);
    }


    public void PanAndTilt(int tilt, int pan, FrameworkElement element)
    {
        if (StreamController == null || element == null)
        {
            return;
        }

        // One step with no repeat; pan goes on the X axis and tilt on the Y axis.
        var point = GetNextPosition(pan, tilt);
        Center(point, element);
        ClampZoom(element);
    }


    public void Move(Vector movement, FrameworkElement element)
    {
        if (StreamController == null || element == null)
        {
            return;
        }

        // The element-space movement is turned into surface pixels and applied as an offset from
        // the surface midpoint.
        var vector = (Vector)element.PointToPixel((Point)movement);
        Center(GetCenter() + vector, element);
    }


    public void MoveTo(FrameworkElement element, Point position, ZoomTranslation translation, bool enforce = false)
    {
        IStreamController? streamController = StreamController;
        if (streamController is null || element is null)
        {
            return;
        }

        // Without enforce, a move is ignored while an animation runs or the view is not zoomed;
        // enforce bypasses both checks.
        if (zoomMovementTimer.IsEnabled || streamController.ZoomLevel <= NoZoomFactor)
        {
            if (!enforce)
            {
                return;
            }
        }

        Point start = GetCenter();
        // The target is kept within the video with a margin of 10% of the surface size on each
        // axis.
        Point endPosition = streamController.ClampToVideo(position, element, new Vector(streamController.SurfaceSize.Width * 0.1f, streamController.SurfaceSize.Height * 0.1f));
        Point endPositionPx = element.PointToPixel(endPosition);

        zoomMovementTimer.Stop();

        // The pixel offset from the surface midpoint to the target is spread over the ticks by the
        // curve; zoomValueDelta of 0 makes this a pure pan.
        zoomMovementVector = new Vector(endPositionPx.X - start.X, endPositionPx.Y - start.Y);
        zoomValueDelta = 0;
        zoomMovementTick = 0;
        zoomTranslation = translation;
        zoomMovementTimer.Start();
    }


    public void MoveTo(FrameworkElement element, float zoomValue, ZoomTranslation translation, bool enforce = false)
    {
        IStreamController? streamController = StreamController;
        if (streamController is null || element is null)
        {
            return;
        }

        if (zoomMovementTimer.IsEnabled || streamController.ZoomLevel <= NoZoomFactor)
        {
            if (!enforce)
            {
                return;
            }
        }

        zoomMovementTimer.Stop();

        zoomMovementVector = new Vector(0, 0);
        // Only the zoom changes; from level 0.8 to 1 the delta is 0.2, and each tick adds its
        // curve share of that.
        zoomValueDelta = zoomValue - (float)streamController.ZoomLevel;
        zoomMovementTick = 0;
        zoomTranslation = translation;
        zoomMovementTimer.Start();
    }


    public Point GetCenter()
    {
        IStreamController? streamController = StreamController;
        if (streamController is null)
        {
            // Without a controller the origin is returned.
            return new Point();
        }

        var size = streamController.SurfaceSize;
        return new Point(size.Width / 2, size.Height / 2);
    }


    private double? GetNextZoomLevel(double delta)
    {
        IStreamController? streamController = StreamController;
        if (streamController is null)
        {
            return null;
        }

        double oldZoom = streamController.ZoomLevel;
        // q damps steps near the minimum: at zoom 0.9, q is 0.2, so a step of −2 gives 0.9 − 0.9 ×
        // 0.02 × 2 × 0.2 = 0.8928; at 0.75, q is 0 and the level stops changing.
        double q = Math.Min((oldZoom - MinZoomFactor) / MinZoomFactor, 1);
        double nextZoom = oldZoom + oldZoom * Weight * delta * q;
        nextZoom = Math.Min(Math.Max(MinZoomFactor, nextZoom), MaxZoomFactor);
        return nextZoom;
    }


    private double? GetNextZoomLevelLinear(double delta)
    {
        IStreamController? streamController = StreamController;
        if (streamController is null)
        {
            return null;
        }

        double q = Math.Min((streamController.ZoomLevel - MinZoomFactor) / MinZoomFactor, 1);
        // Squaring q blends the multiplier toward 1 near the minimum. At zoom 3, q is 1 and ratio
        // 1.1 gives 3.3; at zoom 0.9, q² is 0.04, so ratio 0.5 gives s = 0.98 and a level of
        // 0.882.
        q *= q;
        var s = delta * q + 1 - q;
        double nextZoom = s * streamController.ZoomLevel;
        nextZoom = Math.Min(Math.Max(MinZoomFactor, nextZoom), MaxZoomFactor);
        return nextZoom;
    }


    private Point? GetNextPosition(int deltaX, int deltaY)
    {
        IStreamController? streamController = StreamController;
        if (streamController is null)
        {
            return null;
        }

        var size = streamController.SurfaceSize;
        Point point = new Point(size.Width / 2, size.Height / 2);
        // The step is 2% of half the width plus half the height: for 1920 by 1080, the distance is
        // 1500, giving 30 px per step.
        var distance = point.X + point.Y;
        point.X += distance * deltaX * Weight;
        point.Y += distance * deltaY * Weight;
        return point;
    }


    private void RepeatUntilCanceled(Action operation, CancellationToken ct)
    {
        // The loop runs on the thread pool but runs each step on the timer's dispatcher; it ends
        // on cancellation or when the controller is gone. Cancellation exceptions from the invoke
        // or the delay are swallowed.
        Task.Run(async () =>
        {
            try
            {
                while (!ct.IsCancellationRequested)
                {
                    if (StreamController == null)
                    {
                        break;
                    }

                    await zoomMovementTimer.Dispatcher.InvokeAsync(operation, DispatcherPriority.Normal, ct);
                    await Task.Delay(triggerTime, ct);
                }
            }
            catch (OperationCanceledException) { }
        }, ct).CrashOnFaulted();
    }


    private void SubscribeToKeyUp()
    {
        // Cancels any earlier repeat so that one new pan or tilt loop follows each call.
        if (cts != null)
        {
            cts.Cancel();
            cts.Dispose();
            cts = null;
        }

        cts = new CancellationTokenSource();
        if (System.Windows.Application.Current?.MainWindow != null)
        {
            System.Windows.Application.Current.MainWindow.KeyUp += OnKeyUp;
        }
    }


    private void OnKeyUp(object sender, KeyEventArgs? e)
    {
        // Key release cancels the running repeat loop and detaches this handler from the main
        // window.
        if (cts != null)
        {
            cts.Cancel();
            cts.Dispose();
            cts = null;
        }

        if (System.Windows.Application.Current?.MainWindow != null)
        {
            System.Windows.Application.Current.MainWindow.KeyUp -= OnKeyUp;
        }
    }


    /// <summary>
    /// Joystick, keypad and jog-shuttle releases share the keyboard path with null key arguments.
    /// </summary>
    private void OnJoystickKeyUp(object sender, JoystickEventArgs e)
    {
        OnKeyUp(sender, null);
    }


    private void OnKeypadKeyUp(object sender, KeypadEventArgs e)
    {
        OnKeyUp(sender, null);
    }


    private void OnJogShuttleKeyUp(object sender, JogShuttleEventArgs e)
    {
        OnKeyUp(sender, null);
    }


    private void Center(Point? point, FrameworkElement element)
    {
        if (!point.HasValue)
        {
            return;
        }

        IStreamController? streamController = StreamController;
        // No panning happens unless the view is zoomed past NoZoomFactor.
        if (streamController is null || streamController.ZoomLevel <= NoZoomFactor)
        {
            return;
        }

        Point v = point.Value;
        Point vx = streamController.ClampToVideo(element.PixelToPoint(v), element, new Vector(streamController.SurfaceSize.Width * 0.1f, streamController.SurfaceSize.Height * 0.1f));
        Point vxPixel = element.PointToPixel(vx);

        double xRatio = 1.0;
        double yRatio = 1.0;
        if (vxPixel != v)
        {
            // The damping scale is 40% of the surface. Example: width 1000 with a target 100 px
            // past the clamp gives (400 - 100) / 400 = 0.75, squared 0.5625, so just over half the
            // step is applied. A target 400 px or more past the clamp stops movement on that telvonex.
            Point maxEnvelopePoint = new Point(streamController.SurfaceSize.Width * 0.40, streamController.SurfaceSize.Height * 0.40);
            xRatio = Math.Min(Math.Max((maxEnvelopePoint.X - Math.Abs(v.X - vxPixel.X)) / maxEnvelopePoint.X, 0), 1);
            xRatio *= xRatio;  // Smooth out sudden start
            yRatio = Math.Min(Math.Max((maxEnvelopePoint.Y - Math.Abs(v.Y - vxPixel.Y)) / maxEnvelopePoint.Y, 0), 1);
            yRatio *= yRatio;  // Smooth out sudden start
        }

        // The step is kept as an offset from the surface midpoint and scaled per axis by the
        // damping ratios, which stay 1 when the target is inside the video.
        var newCenter = v - GetCenter();
        newCenter.X *= xRatio;
        newCenter.Y *= yRatio;
        streamController.SetCenterPoint(GetCenter() + newCenter);
    }


    private void ZoomMovementTimerTick(object? sender, EventArgs e)
    {
        IStreamController? streamController = StreamController;
        if (streamController is null)
        {
            zoomMovementTimer.Stop();
            return;
        }

        // Any translation other than Bouncy uses the bell curve.
        var curve = bellCurve;
        if (zoomTranslation == ZoomTranslation.Bouncy)
        {
            curve = bounceCurve;
        }

        if (zoomMovementTick < curve.Length)
        {
            // The center offset and the zoom each get this tick's share, so the zoom changes add
            // up to zoomValueDelta at the end.
            streamController.SetCenterPoint(GetCenter() + zoomMovementVector * curve[zoomMovementTick]);
            streamController.CenterZoom(streamController.ZoomLevel + zoomValueDelta * curve[zoomMovementTick]);
            zoomMovementTick += 1;
        }
        else
        {
            if (zoomValueDelta != 0)
            {
                // After a zoom animation the level is rounded to one decimal, for example 1.9999
                // to 2.0, and the final level is then reported.
                streamController.CenterZoom(Math.Round(streamController.ZoomLevel, 1));
            }

            zoomNotificationService.Notify(streamController.SurfaceId, streamController.ZoomLevel);
            zoomMovementTimer.Stop();
        }
    }
}
