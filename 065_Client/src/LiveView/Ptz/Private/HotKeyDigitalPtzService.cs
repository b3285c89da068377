/*
 * Drives digital zoom and pan of a video surface from hotkeys, without moving any camera. Each
 * public action creates a fresh cancellation source and subscribes to key-up on the main window,
 * the monitor service and the joystick, keypad and jog-shuttle handlers. It then starts a
 * background loop that repeats one zoom or center step every few milliseconds. The first key-up
 * from any of those sources cancels the loop and removes the subscriptions. Each step is recorded
 * in the stored zoom service under the surface id before it is applied to StreamController, which
 * callers must set before any action does anything.
 */
namespace Client.LiveView.Ptz.Private
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core.Logging.Private;
    using Telvonex.MediaEngine.Streaming;
    using Client.Application.Hotkeys;
    using Client.Common.UI;
    using Client.Common.UI.Controls.Streaming;
    using Client.LiveView.WorkspaceLiveView.Monitor;

    /// <summary>
    /// The owned CancellationTokenSource is canceled and disposed whenever a new action starts and
    /// on every key-up, so the class itself does not implement IDisposable.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Not a problem, it is disposed of")]
    internal class HotKeyDigitalPtzService : IHotKeyDigitalPtzService
    {
        /// <summary>
        /// Zoom factor meaning unzoomed. It is the lower clamp for zoom-out, the value that makes
        /// Zoom register a zoom-out instead of a zoom, and the level at which Center does nothing.
        /// </summary>
        private const float NoZoomFactor = 1f;
        private readonly IMonitorService monitorService;
        private readonly IHotkeyJoystickHandler hotkeyJoystickHandler;
        private readonly IHotkeyKeypadHandler hotkeyKeypadHandler;
        private readonly IHotkeyJogShuttleHandler hotkeyJogShuttleHandler;
        private readonly IStoredZoomService storedZoomService;
        /// <summary>
        /// Pause between repeated steps while a key is held, which gives at most about 200 steps
        /// per second.
        /// </summary>
        private readonly TimeSpan triggerTime = TimeSpan.FromMilliseconds(5);
        /// <summary>
        /// Fraction applied per step: zoom changes by about 2% of the current level, and pan or
        /// tilt offsets the center by about 2% of the surface size. It is assigned from a float
        /// literal, so the value is close to 0.02 but not exactly 0.02.
        /// </summary>
        private readonly double weight = 0.02f;
        /// <summary>
        /// Source for the repeat loop that is currently running; null when no action is held.
        /// </summary>
        private CancellationTokenSource cts;

        public HotKeyDigitalPtzService(
            IMonitorService monitorService, 
            IHotkeyJoystickHandler hotkeyJoystickHandler, 
            IHotkeyKeypadHandler hotkeyKeypadHandler, 
            IHotkeyJogShuttleHandler hotkeyJogShuttleHandler, 
            IStoredZoomService storedZoomService)
        {
            this.monitorService = monitorService;
            this.hotkeyJoystickHandler = hotkeyJoystickHandler;
            this.hotkeyKeypadHandler = hotkeyKeypadHandler;
            this.hotkeyJogShuttleHandler = hotkeyJogShuttleHandler;
            this.storedZoomService = storedZoomService;
        }

        public IStreamController StreamController { get; set; }

        /// <summary>
        /// Clears the stored zoom for the surface and resets the view to factor 1 immediately,
        /// without starting a loop or subscribing to key-up.
        /// </summary>
        public void RestoreZoom()
        {
            if (this.StreamController == null)
            {
                return;
            }

            this.storedZoomService.Clear(this.StreamController.SurfaceId);
            this.StreamController.Zoom(new Point(), 1.0);
        }

        public void ZoomOut(FrameworkElement element)
        {
            if (this.StreamController == null)
            {
                return;
            }

            // Must run before this.cts.Token is read below, because it replaces the source, and
            // after a key-up cts is null.
            this.SubscribeToKeyUp();
            // Pixel size of the element, captured once per press and reused for every step
            // registered with the stored zoom service.
            Size size = element.GetPixelSize();
            this.RepeatUntilCanceled(
                () =>
                    {
                        // Same pattern as ZoomIn, but a delta of -1 shrinks the level each step
                        // until it clamps at 1.
                        double level = this.GetNextZoomLevel(-1);
                        Point center = this.GetCenter();
                        this.Zoom(center, level, size);
                    }, 
                this.cts.Token);
        }

        public void ZoomIn(FrameworkElement element)
        {
            if (this.StreamController == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            Size size = element.GetPixelSize();
            this.RepeatUntilCanceled(
                () =>
                {
                    double level = this.GetNextZoomLevel(1);
                    Point center = this.GetCenter();
                    this.Zoom(center, level, size);
                }, 
                this.cts.Token);
        }

        public void TiltUp(FrameworkElement element)
        {
            if (this.StreamController == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            Size size = element.GetPixelSize();
            this.RepeatUntilCanceled(
                () =>
                {
                    // Negative Y moves the target center upward; each step is recomputed from the
                    // surface midpoint (see GetNextPosition).
                    Point position = this.GetNextPosition(0, -1);
                    this.Center(position, size);
                }, 
                this.cts.Token);
        }

        public void TiltDown(FrameworkElement element)
        {
            if (this.StreamController == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            Size size = element.GetPixelSize();
            this.RepeatUntilCanceled(
                () =>
                {
                    Point position = this.GetNextPosition(0, 1);
                    this.Center(position, size);
                }, 
                this.cts.Token);
        }

        public void PanRight(FrameworkElement element)
        {
            if (this.StreamController == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            Size size = element.GetPixelSize();
            this.RepeatUntilCanceled(
                () =>
                {
                    Point position = this.GetNextPosition(1, 0);
                    this.Center(position, size);
                }, 
                this.cts.Token);
        }

        public void PanLeft(FrameworkElement element)
        {
            if (this.StreamController == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            Size size = element.GetPixelSize();
            this.RepeatUntilCanceled(
                () =>
                {
                    Point position = this.GetNextPosition(-1, 0);
                    this.Center(position, size);
                }, 
                this.cts.Token);
        }

        /// <summary>
        /// Midpoint of the surface in surface coordinates; zoom steps always target it, e.g. a
        /// 1920x1080 surface gives (960, 540).
        /// </summary>
        private Point GetCenter()
        {
            Size size = this.StreamController.SurfaceSize;
            return new Point(size.Width / 2, size.Height / 2);
        }

        /// <summary>
        /// Multiplies the current level by (1 + weight * delta) and clamps the result at
        /// NoZoomFactor. Example: level 2.0 with delta 1 gives about 2.04, and with delta -1 about
        /// 1.96. Level 1.0 with delta -1 gives 0.98, clamped to exactly 1, which lets Zoom's exact
        /// comparison detect the unzoomed state.
        /// </summary>
        private double GetNextZoomLevel(int delta)
        {
            var level = (float)this.StreamController.ZoomLevel;
            return Math.Max(NoZoomFactor, level + (level * this.weight * delta));
        }

        /// <summary>
        /// Offsets from the surface midpoint, not from the current center, by weight times the
        /// surface size per unit of delta. Example: a 1000x500 surface with deltaX 1 gives about
        /// (520, 250), and with deltaY -1 about (500, 240).
        /// </summary>
        private Point GetNextPosition(int deltaX, int deltaY)
        {
            Size size = this.StreamController.SurfaceSize;
            var position = new Point(size.Width / 2, size.Height / 2);

            position.X += size.Width * deltaX * this.weight;
            position.Y += size.Height * deltaY * this.weight;

            return position;
        }

        /// <summary>
        /// Runs the operation on a thread-pool task, pausing triggerTime between runs, until the
        /// token is canceled or StreamController becomes null.
        /// </summary>
        private void RepeatUntilCanceled(Action operation, CancellationToken ct)
        {
            Task.Run(
                async () =>
                {
                    while (!ct.IsCancellationRequested)
                    {
                        try
                        {
                            if (this.StreamController == null)
                            {
                                break;
                            }

                            operation();
                            // Cancellation during the delay throws OperationCanceledException; it
                            // is swallowed, and the while condition then ends the loop.
                            await Task.Delay(this.triggerTime, ct);
                        }
                        catch (OperationCanceledException)
                        {
                        }
                    }
                }, 
                ct).FailOnFaulted();
        }

        /// <summary>
        /// Cancels and disposes the previous loop's source, so a new press never leaves an older
        /// loop running alongside the new one.
        /// </summary>
        private void SubscribeToKeyUp()
        {
            if (this.cts != null)
            {
                this.cts.Cancel();
                this.cts.Dispose();
                this.cts = null;
            }

            this.cts = new CancellationTokenSource();
            // The main window may be absent when there is no WPF application or window; the other
            // four sources are still subscribed.
            if (Application.Current != null && Application.Current.MainWindow != null)
                {
                Application.Current.MainWindow.KeyUp += this.OnKeyUp;
                }

            this.monitorService.KeyUp += this.OnKeyUp;
            this.hotkeyJoystickHandler.KeyUp += this.OnJoystickKeyUp;
            this.hotkeyKeypadHandler.KeyUp += this.OnKeypadKeyUp;
            this.hotkeyJogShuttleHandler.KeyUp += this.OnJogShuttleKeyUp;
        }

        /// <summary>
        /// Shared stop path for every key-up source: it ends the loop and detaches the handlers
        /// from all sources, so the first release on any device stops the movement. e is null when
        /// forwarded from the device handlers.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (this.cts != null)
            {
                this.cts.Cancel();
                this.cts.Dispose();
                this.cts = null;
            }

            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.KeyUp -= this.OnKeyUp;
            }

            this.monitorService.KeyUp -= this.OnKeyUp;
            this.hotkeyJoystickHandler.KeyUp -= this.OnJoystickKeyUp;
            this.hotkeyKeypadHandler.KeyUp -= this.OnKeypadKeyUp;
            this.hotkeyJogShuttleHandler.KeyUp -= this.OnJogShuttleKeyUp;
        }

        /// <summary>
        /// Device-specific key-up adapters; their event args are ignored and passed on as null.
        /// </summary>
        private void OnJoystickKeyUp(object sender, JoystickEventArgs e)
        {
            this.OnKeyUp(sender, null);
        }

        private void OnKeypadKeyUp(object sender, KeypadEventArgs e)
        {
            this.OnKeyUp(sender, null);
        }

        private void OnJogShuttleKeyUp(object sender, JogShuttleEventArgs e)
        {
            this.OnKeyUp(sender, null);
        }

        /// <summary>
        /// Records the step in the stored zoom service before applying it. A level other than 1
        /// registers the center, element size and level; a level of exactly 1 registers a zoom-out
        /// for the surface.
        /// </summary>
        private void Zoom(Point center, double level, Size size)
        {
            if (this.StreamController == null)
            {
                return;
            }

            if (level != NoZoomFactor)
            {
                this.storedZoomService.RegisterZoom(this.StreamController.SurfaceId, center, size, level);
            }
            else
            {
                this.storedZoomService.RegisterZoomOut(this.StreamController.SurfaceId);
            }

            this.StreamController.Zoom(center, level);
        }

        /// <summary>
        /// Pan and tilt only act while zoomed in; at a factor of exactly 1 nothing is stored or
        /// moved. Otherwise the new center is registered before the view is moved to it.
        /// </summary>
        private void Center(Point center, Size size)
        {
            if (this.StreamController == null || this.StreamController.ZoomLevel == NoZoomFactor)
            {
                return;
            }

            this.storedZoomService.RegisterZoom(this.StreamController.SurfaceId, center, size, null);
            this.StreamController.SetCenterPoint(center);
        }
    }
}
