using System.Diagnostics.CodeAnalysis;

namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Client.Application.Hotkey;
    using Client.Common.UI;
    using Client.Common.UI.Controls.Streaming;

    using Telvonex.MediaEngine.Streaming;
    using Telvonex.MediaEngine.UI;

    using Point = System.Windows.Point;

    /// <summary>
    /// A service for handling digital PTZ operations and PTZ animations
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Not a problem, it is disposed of")]
    internal class DigitalPtzService : IDigitalPtzService
    {
        /// <summary>
        /// The minimum zoom factor.
        /// </summary>
        private const float MinZoomFactor = 0.75f;

        /// <summary>
        /// The no zoom factor.
        /// </summary>
        private const float NoZoomFactor = 1.01f;

        /// <summary>
        /// The maximum zoom factor.
        /// </summary>
        private const float MaxZoomFactor = 30;

        /// <summary>
        /// The zoom speed factor.
        /// </summary>
        private const double Weight = 0.02f;

        /// <summary>
        /// Bounce curve, totals to 1 and has 0 gradients at 0 and 1
        /// </summary>
        private readonly double[] bounceCurve = { 0.01, 0.04, 0.07, 0.10, 0.14, 0.18, 0.21, 0.20, 0.14, 0.05, -0.05, -0.08, -.04, 0.02, 0.01 };

        /// <summary>
        /// The bell curve
        /// </summary>
        private readonly double[] bellCurve = { 0.0005, 0.0010, 0.0045, 0.0160, 0.0430, 0.0915, 0.1505, 0.1930, 0.1930, 0.1505, 0.0915, 0.0430, 0.0160, 0.0045, 0.0010, 0.0005 };

        /// <summary>
        /// The trigger time
        /// </summary>
        private readonly TimeSpan triggerTime = TimeSpan.FromMilliseconds(5);

        /// <summary>
        /// The zoom notification service
        /// </summary>
        private readonly IZoomNotificationService zoomNotificationService;

        /// <summary>
        /// The zoom movement timer
        /// </summary>
        private readonly DispatcherTimer zoomMovementTimer;

        /// <summary>
        /// The cancellation token source
        /// </summary>
        private System.Threading.CancellationTokenSource cts;

        /// <summary>
        /// The zoom movement tick
        /// </summary>
        private int zoomMovementTick;

        /// <summary>
        /// The zoom movement vector
        /// </summary>
        private Vector zoomMovementVector;

        /// <summary>
        /// The zoom value delta
        /// </summary>
        private float zoomValueDelta;

        /// <summary>
        /// The zoom translation
        /// </summary>
        private ZoomTranslation zoomTranslation;

        /// <summary>
        /// The timer interval of 16 ms drives the animation at about 60 frames a second on the
        /// dispatcher thread, so every animation step runs on the UI thread.
        /// </summary>
        public DigitalPtzService(IZoomNotificationService zoomNotificationService)
        {
            this.zoomMovementTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 16) };
            this.zoomNotificationService = zoomNotificationService;
            // IsRepeating starts out true; nothing shown here reads it.
            this.IsRepeating = true;
        }

        /// <summary>
        /// Gets or sets the stream controller.
        /// </summary>
        public IStreamController StreamController { get; set; }

        /// <summary>
        /// Gets a value indicating whether the stream is zoomed in.
        /// </summary>
        public bool IsZoomedIn
        {
            get
            {
                if (this.StreamController == null)
                {
                    return false;
                }

                // A zoom level of exactly 1.0 does not count as zoomed in; only values above 1.0
                // do.
                return this.StreamController.ZoomLevel > 1.0;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether hotkey PTZ movement is repeating.
        /// </summary>
        public bool IsRepeating { get; set; }

        /// <summary>
        /// Initializes the service.
        /// </summary>
        public void Initialize()
        {
            // The tick counter is reset here so an animation left unfinished earlier cannot resume
            // part way through its curve.
            this.zoomMovementTick = 0;
            this.zoomMovementTimer.Tick += this.ZoomMovementTimerTick;
        }

        /// <summary>
        /// Uninitializes the service.
        /// </summary>
        public void Uninitialize()
        {
            this.zoomMovementTimer.Stop();
            this.zoomMovementTimer.Tick -= this.ZoomMovementTimerTick;
        }

        /// <summary>
        /// Zooms at the center of the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public void ZoomCenter(FrameworkElement element, double zoomFactor)
        {
            if (this.StreamController == null || element == null)
            {
                return;
            }

            // The surface center is a pixel value; PixelToPoint turns it into element coordinates
            // so it can go through the same containment check as a mouse position.
            this.Zoom(element, element.PixelToPoint(this.GetCenter()), zoomFactor);
        }

        /// <summary>
        /// Zooms on the specified point on the element in the specified amount.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="center">The center.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public void Zoom(FrameworkElement element, Point center, double zoomFactor)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }

            var nextZoomLevel = this.GetNextZoomLevel(zoomFactor);
            if (nextZoomLevel == null)
            {
                return;
            }

            // Zoom requests whose center falls outside the video area are ignored and send no
            // notification.
            var containsPoint = VideoSurfaceGeometry.ContainsPoint(streamControler, center, element);
            if (!containsPoint)
            {
                return;
            }

            // Listeners are notified before the stream applies the level, using the value already
            // clamped to 0.75..30.
            this.zoomNotificationService.Notify(streamControler.SurfaceId, nextZoomLevel.Value);
            streamControler.Zoom(element.PointToPixel(center), nextZoomLevel.Value);
        }

        /// <summary>
        /// Zooms to the specified level on the element
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="center">The center.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public void ZoomLinear(FrameworkElement element, Point center, double zoomFactor)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }

            var containsPoint = VideoSurfaceGeometry.ContainsPoint(streamControler, center, element);
            if (!containsPoint)
            {
                return;
            }

            var nextZoomLevel = this.GetNextZoomLevelLinear(zoomFactor);
            if (nextZoomLevel == null)
            {
                return;
            }

            this.zoomNotificationService.Notify(streamControler.SurfaceId, nextZoomLevel.Value);
            streamControler.Zoom(element.PointToPixel(center), nextZoomLevel.Value);
        }

        /// <summary>
        /// Restores the zoom to 1.
        /// </summary>
        public void RestoreZoom()
        {
            var streamControler = this.StreamController;
            if (streamControler == null)
            {
                return;
            }

            // CenterZoom is used rather than Zoom at a point, so restoring also re-centers the
            // view.
            streamControler.CenterZoom(1);
            this.zoomNotificationService.Notify(streamControler.SurfaceId, 1);
        }

        /// <summary>
        /// If the video is zoomed out then it will be zoomed in the minimum amount necessary to restore normal view.
        /// If the video is not zoomed out then it will be moved in the minimum amount to max the area the user sees.
        /// </summary>
        public void ClampZoom(FrameworkElement element)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }
            else if (streamControler.ZoomLevel - 1.0f < -0.01f)
            {
                // The video is zoomed out, and needs to be zoomed in at least to 1x
                this.MoveTo(element, 1f, ZoomTranslation.Bouncy, true);
            }
            else // Fix if there is black to the left, right, above or below the current view.
            {
                var newCenterPoint = VideoSurfaceGeometry.ClampToVideo(streamControler, element.PixelToPoint(this.GetCenter()), element);
                var currentCenterPoint = element.PixelToPoint(this.GetCenter());
                // A new animation only starts when clamping actually moved the center, so a view
                // that is already in bounds is left still.
                if (newCenterPoint != currentCenterPoint)
                {
                    this.MoveTo(element, newCenterPoint, ZoomTranslation.Bouncy, true);
                }
            }
        }

        /// <summary>
        /// Zooms out.
        /// </summary>
        public void ZoomOut(FrameworkElement element)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }

            // A delta of -2 goes through the damped curve in GetNextZoomLevel; at level 2 it gives
            // 2 + 2 * 0.02 * -2 * 1 = 1.92.
            this.Zoom(element, element.PixelToPoint(this.GetCenter()), -2f);
            // Clamping right after zooming out pulls the view back in when it has shrunk below 1x
            // or shows black borders.
            this.ClampZoom(element);
        }

        /// <summary>
        /// Zooms in.
        /// </summary>
        public void ZoomIn(FrameworkElement element)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }

            this.Zoom(element, element.PixelToPoint(this.GetCenter()), 2f);
            this.ClampZoom(element);
        }

        /// <summary>
        /// Tilts up.
        /// </summary>
        public void TiltUp(FrameworkElement element)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }

            // SubscribeToKeyUp must come first, because it creates the cts whose token is read as
            // the argument of the next call.
            this.SubscribeToKeyUp();
            // The loop waits on a thread-pool thread but runs each step on the UI thread.
            this.RepeatUntilCanceled(() =>
            {
                this.Center(this.GetNextPosition(0, -1), element);
                this.ClampZoom(element);
            }, this.cts.Token);
        }

        /// <summary>
        /// Tilts down.
        /// </summary>
        public void TiltDown(FrameworkElement element)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            this.RepeatUntilCanceled(() =>
            {
                this.Center(this.GetNextPosition(0, +1), element);
                this.ClampZoom(element);
            }, this.cts.Token);
        }

        /// <summary>
        /// Pans the right.
        /// </summary>
        public void PanRight(FrameworkElement element)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            this.RepeatUntilCanceled(() =>
            {
                this.Center(this.GetNextPosition(+1, 0), element);
                this.ClampZoom(element);
            }, this.cts.Token);
        }

        /// <summary>
        /// Pans the left.
        /// </summary>
        public void PanLeft(FrameworkElement element)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }

            this.SubscribeToKeyUp();
            this.RepeatUntilCanceled(() =>
            {
                this.Center(this.GetNextPosition(-1, 0), element);
                this.ClampZoom(element);
            }, this.cts.Token);
        }

        /// <summary>
        /// Pans and tilts the video in a specified amount.
        /// </summary>
        /// <param name="tilt">The tilt.</param>
        /// <param name="pan">The pan.</param>
        public void PanAndTilt(int tilt, int pan, FrameworkElement element)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }

            // Unlike the hotkey methods this moves once with no repeat, and pan comes before tilt
            // when passed on to GetNextPosition.
            this.Center(this.GetNextPosition(pan, tilt), element);
            this.ClampZoom(element);
        }

        /// <summary>
        /// Moves the specified deltas.
        /// </summary>
        /// <param name="movement">The movement.</param>
        public void Move(Vector movement, FrameworkElement element)
        {
            var streamControler = this.StreamController;
            if (streamControler == null || element == null)
            {
                return;
            }

            // The movement vector is converted as if it were a point, so PointToPixel has to be a
            // pure scale for this to stay a correct delta.
            var actualMovementInPixels = (Vector)element.PointToPixel((Point)movement);
            this.Center(this.GetCenter() + actualMovementInPixels, element);
        }

        /// <summary>
        /// Animates the position to the given position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="translation">The translation.</param>
        /// <param name="enforce">if set to <c>true</c> then it will animate even though hotkey triggered animation is active or zoomLevel is less than NoZoomFactor.</param>
        public void MoveTo(FrameworkElement element, Point position, ZoomTranslation translation, bool enforce = false)
        {
            var streamController = this.StreamController;

            if (streamController == null || element == null)
            {
                return;
            }

            // Abort if hotkey triggered animation is currently running or zoom level is <= NoZoomFactor, unless enforced
            if (this.zoomMovementTimer.IsEnabled || streamController.ZoomLevel <= NoZoomFactor)
            {
                if (!enforce)
                {
                    return;
                }
            }

            // Calculate the actual movement in pixels
            var zoomCenter = this.GetCenter();

            // Add a small margin around when clamping
            var clampedPosition = VideoSurfaceGeometry.ClampToVideo(
                streamController,
                position,
                element,
                new Vector(streamController.SurfaceSize.Width * 0.1, streamController.SurfaceSize.Height * 0.1));

            clampedPosition = element.PointToPixel(clampedPosition);

            // Set the zoom movement members
            this.zoomMovementTimer.Stop();
            this.zoomMovementVector = new Vector(clampedPosition.X - zoomCenter.X, clampedPosition.Y - zoomCenter.Y);
            this.zoomValueDelta = 0;
            this.zoomMovementTick = 0;
            this.zoomTranslation = translation;

            this.zoomMovementTimer.Start();
        }

        /// <summary>
        /// Animates the zoom level to the specified value.
        /// </summary>
        /// <param name="zoomValue">The zoom value.</param>
        /// <param name="translation">The translation.</param>
        /// <param name="enforce">if set to <c>true</c> then it will animate even though hotkey triggered animation is active or zoomLevel is less than NoZoomFactor.</param>
        public void MoveTo(FrameworkElement element, float zoomValue, ZoomTranslation translation, bool enforce = false)
        {
            var streamController = this.StreamController;
            if (streamController == null || element == null)
            {
                return;
            }

            // Abort if hotkey triggered animation is currently running or zoom level is <= NoZoomFactor, unless enforced
            if (this.zoomMovementTimer.IsEnabled || streamController.ZoomLevel <= NoZoomFactor)
            {
                if (!enforce)
                {
                    return;
                }
            }

            // Set the zoom movement members
            this.zoomMovementTimer.Stop();
            this.zoomMovementVector = new Vector(0, 0);
            // The delta is split over the curve steps; it reaches the full amount only if the
            // curve weights add up to 1.
            this.zoomValueDelta = zoomValue - (float)streamController.ZoomLevel;
            this.zoomMovementTick = 0;
            this.zoomTranslation = translation;

            this.zoomMovementTimer.Start();
        }

        /// <summary>
        /// Gets the center.
        /// </summary>
        public Point GetCenter()
        {
            var streamController = this.StreamController;
            if (streamController == null)
            {
                // Without a stream controller this returns (0, 0), and callers that add to it then
                // work from the origin.
                return default(Point);
            }

            var surfaceSize = streamController.SurfaceSize;
            return new Point(
                surfaceSize.Width * 0.5,
                surfaceSize.Height * 0.5);
        }

        /// <summary>
        /// Calculates the next zoom level.
        /// Softer linear growth when the zoom level is less than 1.5, after that quadratic growth.
        /// </summary>
        /// <param name="delta">The delta.</param>
        private double? GetNextZoomLevel(double delta)
        {
            var streamController = this.StreamController;
            if (streamController == null)
            {
                return null;
            }

            var currentZoomLevel = streamController.ZoomLevel;
            // x falls to zero as the level nears 0.75 and is capped at 1 from 1.5 upward; at level
            // 1.0, x is (1.0 - 0.75) / 0.75, about 0.33.
            var x = Math.Min((currentZoomLevel - MinZoomFactor) / MinZoomFactor, 1);
            // The step is proportional to the current level; at level 1.0 with delta 2 and x near
            // 0.33 the result is about 1.013.
            var nextZoomLevel = currentZoomLevel + (currentZoomLevel * Weight * delta * x);
            // The result always stays within 0.75..30.
            nextZoomLevel = Math.Min(Math.Max(MinZoomFactor, nextZoomLevel), MaxZoomFactor);

            return nextZoomLevel;
        }

        /// <summary>
        /// Calculates the next zoom level following a straight linear growth.
        /// </summary>
        /// <param name="delta">The delta.</param>
        private double? GetNextZoomLevelLinear(double delta)
        {
            var streamController = this.StreamController;
            if (streamController == null)
            {
                return null;
            }

            // Here delta is a multiplier rather than a step; squaring x softens it near the
            // minimum level.
            var x = Math.Min((streamController.ZoomLevel - MinZoomFactor) / MinZoomFactor, 1);
            x *= x;
            // With x = 1 the result is delta times the level, so 1.1 at level 2 gives 2.2; with x
            // = 0 the level stays as it is.
            var nextZoomLevel = ((delta * x) + 1 - x) * streamController.ZoomLevel;
            nextZoomLevel = Math.Min(Math.Max(MinZoomFactor, nextZoomLevel), MaxZoomFactor);

            return nextZoomLevel;
        }

        /// <summary>
        /// Gets the next position.
        /// </summary>
        /// <param name="deltaX">The delta x.</param>
        /// <param name="deltaY">The delta y.</param>
        private Point? GetNextPosition(int deltaX, int deltaY)
        {
            var streamController = this.StreamController;
            if (streamController == null)
            {
                return null;
            }

            var surfaceSize = streamController.SurfaceSize;
            var point = new Point(
                surfaceSize.Width * 0.5,
                surfaceSize.Height * 0.5);

            // The step scales with width plus height, half of each; for 1920x1080 that is 1500, so
            // one unit of delta moves 30 pixels.
            var diagonal = point.X + point.Y;

            point.X += diagonal * deltaX * Weight;
            point.Y += diagonal * deltaY * Weight;
            return point;
        }

        /// <summary>
        /// Repeats the specified operation until the cancellation token has been canceled.
        /// The operation will be carried out at 200 hz.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="ct">The cancellation token.</param>
        private void RepeatUntilCanceled(Action operation, System.Threading.CancellationToken ct)
        {
            Task.Run(
                async () =>
                {
                    try
                    {
                        while (!ct.IsCancellationRequested && this.StreamController != null)
                        {
                            await this.zoomMovementTimer.Dispatcher.InvokeAsync(operation, DispatcherPriority.Normal, ct);
                            // Each pass waits 5 ms, but timer resolution can make the real rate
                            // well below 200 Hz.
                            await Task.Delay(this.triggerTime, ct);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Ignore this exception
                    }
                },
                ct).FailOnFaulted();
        }

        /// <summary>
        /// Subscribes to key up
        /// </summary>
        private void SubscribeToKeyUp()
        {
            // Cancels previous operation
            if (this.cts != null)
            {
                // A new hold replaces any loop still running, so at most one repeat loop runs at a
                // time.
                this.cts.Cancel();
                this.cts.Dispose();
                this.cts = null;
            }

            // Create new cancellation token
            this.cts = new System.Threading.CancellationTokenSource();

            // Hooks keyup event
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                // Handlers are added only from here and removed in OnKeyUp; several presses before
                // a release leave extra copies subscribed.
                Application.Current.MainWindow.KeyUp += this.OnKeyUp;
            }
        }

        /// <summary>
        /// Called when a key is up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Stop performing this operation
            if (this.cts != null)
            {
                // Any key release ends the movement, not only the key that started it.
                this.cts.Cancel();
                this.cts.Dispose();
                this.cts = null;
            }

            // Removes the key up event trigger.
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.KeyUp -= this.OnKeyUp;
            }
        }

        /// <summary>
        /// Called when a joystick button is up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="JoystickEventArgs"/> instance containing the event data.</param>
        private void OnJoystickKeyUp(object sender, JoystickEventArgs e) => this.OnKeyUp(sender, null);

        /// <summary>
        /// Called when a keypad key is up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeypadEventArgs"/> instance containing the event data.</param>
        private void OnKeypadKeyUp(object sender, KeypadEventArgs e) => this.OnKeyUp(sender, null);

        /// <summary>
        /// Called when a jog shuttle button is up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="JogShuttleEventArgs"/> instance containing the event data.</param>
        private void OnJogShuttleKeyUp(object sender, JogShuttleEventArgs e) => this.OnKeyUp(sender, null);

        /// <summary>
        /// Centers the point in the frame.
        /// </summary>
        /// <param name="point">The point.</param>
        private void Center(Point? point, FrameworkElement element)
        {
            if (point == null)
            {
                return;
            }

            var streamControler = this.StreamController;
            // At 1.01x or below the view is not moved at all, which keeps an unzoomed picture
            // fixed in place.
            if (streamControler == null || streamControler.ZoomLevel <= NoZoomFactor)
            {
                return;
            }

            var center = point.Value;
            var clampedCenter = VideoSurfaceGeometry.ClampToVideo(
                streamControler,
                element.PixelToPoint(center),
                element,
                new Vector(streamControler.SurfaceSize.Width * 0.1, streamControler.SurfaceSize.Height * 0.1));

            clampedCenter = element.PointToPixel(clampedCenter);

            double xScale = 1;
            double yScale = 1;

            // Damping applies only when the target lies past the clamped area; inside it the full
            // movement is used.
            if (clampedCenter != center)
            {
                // Start damping increasingly as soon as we travel more than 40 % offset from center
                var start = new Point(streamControler.SurfaceSize.Width * 0.4, streamControler.SurfaceSize.Height * 0.4);

                // In the center we have 1, closer the edges we start to get damping, reaching its maximum at the edges.
                xScale = Math.Min(Math.Max((start.X - Math.Abs(center.X - clampedCenter.X)) / start.X, 0), 1);
                xScale *= xScale;

                // In the center we have 1, closer the edges we start to get damping, reaching its maximum at the edges.
                yScale = Math.Min(Math.Max((start.Y - Math.Abs(center.Y - clampedCenter.Y)) / start.Y, 0), 1);
                yScale *= yScale;
            }

            // Movement is taken from the unclamped target, so near an edge the view creeps past
            // the border before ClampZoom bounces it back.
            var actualMovementInPixels = center - this.GetCenter();

            // Damp along the telvonex where we didn't reach our point, giving the video a bouncy like feel when amming for the border
            actualMovementInPixels.X *= xScale;
            actualMovementInPixels.Y *= yScale;

            streamControler.SetCenterPoint(this.GetCenter() + actualMovementInPixels);
        }

        /// <summary>
        /// Handles one step in the zoom movement.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ZoomMovementTimerTick(object sender, EventArgs e)
        {
            if (this.StreamController == null)
            {
                this.zoomMovementTimer.Stop();
                return;
            }

            var curve = this.bellCurve;

            if (this.zoomTranslation == ZoomTranslation.Bouncy)
            {
                curve = this.bounceCurve;
            }

            if (this.zoomMovementTick < curve.Length)
            {
                // Each tick moves by a fraction of the whole vector relative to the current
                // center, so the steps add up to the full move only when the weights sum to 1.
                this.StreamController.SetCenterPoint(this.GetCenter() + (this.zoomMovementVector * curve[this.zoomMovementTick]));
                // CenterZoom is called even for pure position moves, when the zoom delta is zero.
                this.StreamController.CenterZoom(this.StreamController.ZoomLevel + (this.zoomValueDelta * curve[this.zoomMovementTick]));
                this.zoomMovementTick++;
            }
            else
            {
                // The timer stops itself once the curve is used up, and that lets non-enforced
                // MoveTo calls through again.
                this.zoomMovementTimer.Stop();
            }
        }
    }
}
