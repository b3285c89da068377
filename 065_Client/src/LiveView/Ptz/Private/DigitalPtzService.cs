using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.UI;

using CA.Core.FeatureToggling;

using Client.Application.Hotkeys;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming;
using Client.LiveView.WorkspaceLiveView.Monitor;
using ZoomTranslation = Client.Views.Cameras.Private.Modules.Helpers.ZoomTranslation;

namespace Client.LiveView.Ptz.Private
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Not a problem, it is disposed of")]
    class DigitalPtzService : IDigitalPtzService
    {
        /// <summary>
        /// The user may zoom slightly below 1 so that ClampZoom can bounce back to 1.
        /// </summary>
        private const float MinZoomFactor = 0.75f;
        /// <summary>
        /// Zoom levels at or below this count as unzoomed; panning and non-enforced animations are
        /// ignored there.
        /// </summary>
        private const float NoZoomFactor = 1.01f;
        private const float MaxZoomFactor = 30f;

        /// <summary>
        /// Determines how fast the zoom animation should be moving when a movement of x hundred pixel total delta.
        /// The values indicates the logarithmic severity power to 2 of the movement. 
        /// The higher the number, the faster the animation. 
        /// This value should be between -0.3f and 0.3f
        /// </summary>
        private const double Weight = 0.02f;

        private readonly IMonitorService monitorService;
        private readonly IHotkeyJoystickHandler hotkeyJoystickHandler;
        private readonly IHotkeyKeypadHandler hotkeyKeypadHandler;
        private readonly IHotkeyJogShuttleHandler hotkeyJogShuttleHandler;
        private readonly IZoomNotificationService zoomNotificationService;
        readonly double[] bounceCurve = { 0.01, 0.04, 0.07, 0.1, 0.14, 0.18, 0.21, 0.2, 0.14, 0.05, -0.05, -0.08, -0.04, 0.02, 0.01 };
        readonly double[] bellCurve = { 0.0005, 0.001, 0.0045, 0.016, 0.043, 0.0915, 0.1505, 0.193, 0.193, 0.1505, 0.0915, 0.043, 0.016, 0.0045, 0.001, 0.0005 };

        /// <summary>
        /// Why do we need a dispatcher time here?
        /// The zoom is bound to the mouse movement and I've found two different phases at which the zoom mechanism occurs.
        /// PHASE-ONE:
        /// When the mouse is moved, a MoveTo command is issued. This command is used to stop the dispatcher time and set the
        /// startup values. When the dispatcher timer runs, we apply the zoom factor by interpolation by a curve.
        /// PHASE-TWO:
        /// Between the mouse moves, we still need to animate the zoom. That's why the dispatcher runs continually.
        /// Running continually is not an option due to the fact that the MediaEngine is very sensitive and sets zero/one
        /// values for the static frame does not work out in that scenario due to the increased overhead.
        /// </summary>
        private readonly DispatcherTimer zoomMovementTimer = new DispatcherTimer()
                                                                 {
                                                                     Interval = new TimeSpan(0, 0, 0, 0, 16)
                                                                                // 16ms ~= 60 FPS = Fast recovery
                                                                 };

        private readonly TimeSpan triggerTime = TimeSpan.FromMilliseconds(5d);

        private CancellationTokenSource cts;

        private int zoomMovementTick;
        private Vector zoomMovementVector;
        private float zoomValueDelta;
        private FrameworkElement zoomMovementElement;
        private ZoomTranslation zoomTranslation;

        public DigitalPtzService(IMonitorService monitorService, IHotkeyJoystickHandler hotkeyJoystickHandler, IHotkeyKeypadHandler hotkeyKeypadHandler, IHotkeyJogShuttleHandler hotkeyJogShuttleHandler, IZoomNotificationService zoomNotificationService)
        {
            this.monitorService = monitorService;
            this.hotkeyJoystickHandler = hotkeyJoystickHandler;
            this.hotkeyKeypadHandler = hotkeyKeypadHandler;
            this.hotkeyJogShuttleHandler = hotkeyJogShuttleHandler;
            this.zoomNotificationService = zoomNotificationService;
            this.IsRepeating = true;
        }

        public IStreamController StreamController { get; set; }
        public bool IsRepeating { get; set; }

        #region IDigitalPmoService

        public void Initialize()
        {
            this.zoomMovementTick = 0;
            this.zoomMovementTimer.Tick += this.ZoomMovementTimerTick;
        }

        public void Uninitialize()
        {
            this.zoomMovementTimer.Stop();
            this.zoomMovementTimer.Tick -= this.ZoomMovementTimerTick;
        }

        public void ZoomCenter(FrameworkElement element, double zoomFactor)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            this.Zoom(element, element.PixelToPoint(this.GetCenter()), zoomFactor);
        }

        public void Zoom(FrameworkElement element, Point center, double zoomFactor)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            // The level is computed before the point check, but nothing is notified or applied
            // when the point is outside the video.
            var nextZoomLevel = this.GetNextZoomLevel(zoomFactor);

            var containsPoint = VideoSurfaceGeometry.ContainsPoint(StreamController, center, element);
            if (!containsPoint)
            {
                return;
            }

            // Listeners are told the same level the stream is asked to use.
            this.zoomNotificationService.Notify(StreamController.SurfaceId, nextZoomLevel);
            this.StreamController?.Zoom(element.PointToPixel(center), nextZoomLevel);
        }

        public void ZoomLinear(FrameworkElement element, Point center, double zoomFactor)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            var containsPoint = VideoSurfaceGeometry.ContainsPoint(StreamController, center, element);

            if (!containsPoint)
            {
                return;
            }

            var nextZoomLevel = this.GetNextZoomLevelLinear(zoomFactor);

            this.zoomNotificationService.Notify(StreamController.SurfaceId, nextZoomLevel);
            this.StreamController?.Zoom(element.PointToPixel(center), nextZoomLevel);
        }

        public void RestoreZoom()
        {
            if (this.StreamController == null)
            {
                return;
            }

            this.StreamController?.CenterZoom(1.0);
            this.zoomNotificationService.Notify(this.StreamController.SurfaceId, 1d);
        }

        public void ClampZoom(FrameworkElement element)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            // Below 1 the view is animated back to 1; otherwise the current center is pulled back
            // inside the video if it has drifted out.
            if (this.StreamController?.ZoomLevel - 1f < -0.01f)
            {
                this.MoveTo(element, 1f, ZoomTranslation.Bouncy, true);
            }
            else
            {
                var clampedToVideo = VideoSurfaceGeometry.ClampToVideo(this.StreamController, element.PixelToPoint(this.GetCenter()), element);

                if (clampedToVideo != element.PixelToPoint(this.GetCenter()))
                {
                    this.MoveTo(element, clampedToVideo, ZoomTranslation.Bouncy, true);
                }
            }
        }

        /// <summary>
        /// This method should only be used inside the context-menu scenario. Do not use when a keypress is expected.
        /// </summary>
        /// <param name="element"></param>
        public void ZoomOut(FrameworkElement element)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            // With the flag on, each call is a single step of twice the normal size; otherwise it
            // repeats every few milliseconds until any key-up source fires.
            if (DevelopmentFeatures.NewClientStructure)
            {
                this.Zoom(element, element.PixelToPoint(GetCenter()), -2);
                this.ClampZoom(element);
                return;
            }

            this.SubscribeToKeyUp();
            this.RepeatUntilCanceled(
                () =>
                    {
                        this.Zoom(element, element.PixelToPoint(GetCenter()), -1);
                        this.ClampZoom(element);
                    },
                this.cts.Token);
        }

        /// <summary>
        /// This method should only be used inside the context-menu scenario. Do not use when a keypress is expected.
        /// </summary>
        /// <param name="element"></param>
        public void ZoomIn(FrameworkElement element)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            if (DevelopmentFeatures.NewClientStructure)
            {
                this.Zoom(element, element.PixelToPoint(GetCenter()), 2);
                this.ClampZoom(element);
                return;
            }

            this.SubscribeToKeyUp();
            this.RepeatUntilCanceled(
                () =>
                    {
                        this.Zoom(element, element.PixelToPoint(GetCenter()), 1);
                        this.ClampZoom(element);
                    },
                this.cts.Token);
        }

        /// <summary>
        /// This method should only be used inside the context-menu scenario. Do not use when a keypress is expected.
        /// </summary>
        /// <param name="element"></param>
        public void TiltUp(FrameworkElement element)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            this.RepeatUntilCanceled(
                () =>
                    {
                        this.Center(this.GetNextPosition(0, -1), element);
                        this.ClampZoom(element);
                    },
                this.cts.Token);
        }

        /// <summary>
        /// This method should only be used inside the context-menu scenario. Do not use when a keypress is expected.
        /// </summary>
        /// <param name="element"></param>
        public void TiltDown(FrameworkElement element)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            this.RepeatUntilCanceled(
                () =>
                    {
                        this.Center(this.GetNextPosition(0, 1), element);
                        this.ClampZoom(element);
                    },
                this.cts.Token);
        }

        /// <summary>
        /// This method should only be used inside the context-menu scenario. Do not use when a keypress is expected.
        /// </summary>
        /// <param name="element"></param>
        public void PanRight(FrameworkElement element)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            this.RepeatUntilCanceled(
                () =>
                    {
                        this.Center(this.GetNextPosition(1, 0), element);
                        this.ClampZoom(element);
                    },
                this.cts.Token);
        }

        /// <summary>
        /// This method should only be used inside the context-menu scenario. Do not use when a keypress is expected.
        /// </summary>
        /// <param name="element"></param>
        public void PanLeft(FrameworkElement element)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            this.RepeatUntilCanceled(
                () =>
                    {
                        this.Center(this.GetNextPosition(-1, 0), element);
                        this.ClampZoom(element);
                    },
                this.cts.Token);
        }

        /// <summary>
        /// The argument order is tilt then pan, while GetNextPosition takes pan then tilt.
        /// </summary>
        public void PanAndTilt(int tilt, int pan, FrameworkElement element)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            this.Center(this.GetNextPosition(pan, tilt), element);
            this.ClampZoom(element);
        }

        public void Move(Vector movement, FrameworkElement element)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            // Movement is given in element units and converted to stream pixels before being added
            // to the center.
            var pixelMovement = (Vector)element.PointToPixel((Point)movement);
            this.Center(this.GetCenter() + pixelMovement, element);
        }

        public void MoveTo(FrameworkElement element, Point position, ZoomTranslation translation, bool enforce = false)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            // Unless enforced, an ongoing animation is not interrupted and an unzoomed view is not
            // moved.
            if (this.zoomMovementTimer.IsEnabled || this.StreamController.ZoomLevel <= NoZoomFactor)
            {
                if (!enforce)
                {
                    return;
                }
            }

            var center = this.GetCenter();
            // Clamping keeps the target at least 10 percent of the surface inside the video.
            var minimumMovement = new Vector(this.StreamController.SurfaceSize.Width * 0.10f, this.StreamController.SurfaceSize.Height * 0.10f);
            var newPosition = VideoSurfaceGeometry.ClampToVideo(this.StreamController, position, element, minimumMovement);
            newPosition = element.PointToPixel(newPosition);

            this.zoomMovementTimer.Stop();
            this.zoomMovementElement = element;
            // Stores the full offset; each tick applies one curve weight of it relative to the
            // surface center.
            this.zoomMovementVector = new Vector(newPosition.X - center.X, newPosition.Y - center.Y);
            this.zoomValueDelta = 0;
            this.zoomMovementTick = 0;
            this.zoomTranslation = translation;
            this.zoomMovementTimer.Start();
        }

        public void MoveTo(FrameworkElement element, float zoomValue, ZoomTranslation translation, bool enforce = false)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            if (this.zoomMovementTimer.IsEnabled || this.StreamController.ZoomLevel <= NoZoomFactor)
            {
                if (!enforce)
                {
                    return;
                }
            }

            this.zoomMovementTimer.Stop();
            this.zoomMovementElement = element;
            this.zoomMovementVector = new Vector(0, 0);
            // Stores the remaining zoom difference; each tick adds one curve weight of it to the
            // current level.
            this.zoomValueDelta = zoomValue - (float)this.StreamController.ZoomLevel;
            this.zoomMovementTick = 0;
            this.zoomTranslation = translation;
            this.zoomMovementTimer.Start();
        }

        #endregion IDigitalPmoService

        public Point GetCenter()
        {
            if (this.StreamController == null)
            {
                return new Point();
            }

            var surfaceSize = this.StreamController.SurfaceSize;

            return new Point(surfaceSize.Width / 2.0f, surfaceSize.Height / 2.0f);
        }

        /// <summary>
        /// Calculates the absolute zoom level based on a relative zoom factor and the current zoom level.
        /// </summary>
        /// <param name="delta">The zoom factor change.</param>
        /// <returns>The next absolute zoom level that the media engine should zoom to.</returns>
        private double GetNextZoomLevel(double delta)
        {
            var currentZoomLevel = StreamController.ZoomLevel;

            // Velocity falls to 0 as zoom approaches the 0.75 minimum and is capped at 1 from 1.5
            // upward. Example: level 1.5, delta 1 gives 1.5 + 1.5 * 0.02 = 1.53.
            var velocity = Math.Min((currentZoomLevel - MinZoomFactor) / MinZoomFactor, 1.0);
            var nextZoomFactor = currentZoomLevel + (currentZoomLevel * Weight * delta * velocity);
            // Result is kept within 0.75 to 30.
            nextZoomFactor = Math.Min(Math.Max(MinZoomFactor, nextZoomFactor), MaxZoomFactor);

            return nextZoomFactor;
        }

        private double GetNextZoomLevelLinear(double delta)
        {
            // Squared velocity blends between keeping the level (velocity 0) and multiplying it by
            // delta (velocity 1). Example: level 2, delta 1.1 gives 2.2.
            var velocity = Math.Min((StreamController.ZoomLevel - MinZoomFactor) / MinZoomFactor, 1.0);

            velocity *= velocity;

            var next = (delta * velocity + 1 - velocity) * StreamController.ZoomLevel;

            next = Math.Min(Math.Max(MinZoomFactor, next), MaxZoomFactor);

            return next;
        }


        /// <summary>
        /// The step scales with surface size: for a 1920x1080 surface the bias is 1500, so one unit
        /// moves the center 30 pixels.
        /// </summary>
        private Point GetNextPosition(int deltaX, int deltaY)
        {
            var surfaceSize = this.StreamController.SurfaceSize;

            var position = new Point(surfaceSize.Width / 2.0f, surfaceSize.Height / 2.0f);
            var bias = position.X + position.Y;
            position.X += bias * deltaX * Weight;
            position.Y += bias * deltaY * Weight;

            return position;
        }

        /// <summary>
        /// Each pass runs the operation then waits 5 ms; a null stream controller or cancellation
        /// ends the loop.
        /// </summary>
        private void RepeatUntilCanceled(Action operation, CancellationToken ct)
        {
            TaskEx.Run(
                async () =>
                {
                    try
                    {
                        while (!ct.IsCancellationRequested)
                        {
                            if (this.StreamController == null)
                            {
                                return;
                            }

                            await this.zoomMovementTimer.Dispatcher.InvokeAsync(operation, DispatcherPriority.Normal, ct);
                            await TaskEx.Delay(this.triggerTime, ct);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }, 
                ct).FailOnFaulted();
        }


        private void SubscribeToKeyUp()
        {
            // A new press cancels any repetition still running from an earlier press.
            if (this.cts != null)
            {
                this.cts.Cancel();
                this.cts.Dispose();
                this.cts = null;
            }

            this.cts = new CancellationTokenSource();

            // All key-up sources are subscribed; whichever fires first stops the motion and
            // removes all of them.
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.KeyUp += this.OnKeyUp;
            }

            this.monitorService.KeyUp += this.OnKeyUp;
            this.hotkeyJoystickHandler.KeyUp += this.OnJoystickKeyUp;
            this.hotkeyKeypadHandler.KeyUp += this.OnKeypadKeyUp;
            this.hotkeyJogShuttleHandler.KeyUp += this.OnJogShuttleKeyUp;
        }

        /// <summary>
        /// Also called with null arguments by the device key-up handlers, so the arguments must not
        /// be used.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (this.cts != null)
            {
                this.cts.Cancel();
                this.cts.Dispose();
                this.cts = null;
            }

            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.KeyUp -= this.OnKeyUp;
            }

            this.monitorService.KeyUp -= this.OnKeyUp;
            this.hotkeyJoystickHandler.KeyUp -= this.OnJoystickKeyUp;
            this.hotkeyKeypadHandler.KeyUp -= this.OnKeypadKeyUp;
            this.hotkeyJogShuttleHandler.KeyUp -= this.OnJogShuttleKeyUp;
        }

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

        private void Center(Point center, FrameworkElement element)
        {
            if (this.StreamController == null || this.StreamController.ZoomLevel <= NoZoomFactor)
            {
                return;
            }

            // This is necessary to avoid interference between mouse
            // and hotkeys when example the hotkey up arrow is pressed and the behavior is set to
            // move in the direction of the mouse position, then the distance between these two will be 0.
            const double movablePercentRadius = 0.40;
            var movableRadius = new Point(this.StreamController.SurfaceSize.Width * movablePercentRadius, this.StreamController.SurfaceSize.Height * movablePercentRadius);
            var clampMovement = new Vector(this.StreamController.SurfaceSize.Width * 0.10f, this.StreamController.SurfaceSize.Height * 0.10f);
            var newPosition = VideoSurfaceGeometry.ClampToVideo(this.StreamController, element.PixelToPoint(center), element, clampMovement);
            var clampedCenter = element.PointToPixel(newPosition);

            // Apply an area of movement that the PTZ action will have the immediate power to move in.
            // This is to get a better PTZ motion in the context scenario.
            var xFactor = 1.0;
            var yFactor = 1.0;

            // Damping only applies when clamping moved the target; the factor is squared so it
            // falls quickly towards the edge. Example: offset 0.2 of a 0.4 radius gives 0.5,
            // squared 0.25.
            if (clampedCenter != center)
            {
                // At the outer boundary of the allowed movement, the factor should be 0, so make sure we denominate movement with the movable radius and go from there.
                xFactor = Math.Min(Math.Max((movableRadius.X - Math.Abs(center.X - clampedCenter.X)) / movableRadius.X, 0.0), 1.0);
                xFactor = xFactor * xFactor;
                yFactor = Math.Min(Math.Max((movableRadius.Y - Math.Abs(center.Y - clampedCenter.Y)) / movableRadius.Y, 0.0), 1.0);
                yFactor = yFactor * yFactor;
            }

            var adjustment = center - this.GetCenter();
            adjustment.X *= xFactor;
            adjustment.Y *= yFactor;
            this.StreamController?.SetCenterPoint(this.GetCenter() + adjustment);
        }

        private void ZoomMovementTimerTick(object sender, EventArgs e)
        {
            if (this.StreamController == null)
            {
                this.zoomMovementTimer.Stop();
                return;
            }

            // Both curves sum to about 1, so after all ticks the full offset and zoom delta have
            // been applied; the bounce curve overshoots and then settles back.
            var curve = this.bellCurve;
            if (this.zoomTranslation == ZoomTranslation.Bouncy)
            {
                curve = this.bounceCurve;
            }

            if (this.zoomMovementTick < curve.Length)
            {
                this.StreamController?.SetCenterPoint(this.GetCenter() + this.zoomMovementVector * curve[this.zoomMovementTick]);
                this.StreamController?.CenterZoom(this.StreamController.ZoomLevel + this.zoomValueDelta * curve[this.zoomMovementTick]);
                this.zoomMovementTick++;
            }
            else
            {
                this.zoomMovementTimer.Stop();
            }
        }
    }
}
