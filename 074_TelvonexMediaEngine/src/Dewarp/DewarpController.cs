namespace Telvonex.MediaEngine.Dewarp
{
    using System;
    using System.Threading;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaEngine.Dewarp.Data;
    using Telvonex.MediaEngine.Dewarp.Private;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.MediaEngine.Streaming.Data;
    using global::MediaEngine_Intermediate_DirectShow;

    internal partial class DewarpController : IDewarpController, IPtzStateHandler, IDisposable
    {
        /// <summary>
        /// All access to this bridge goes through Synchronized or interpolatorLock, because the
        /// animation timer calls in from a thread-pool thread while UI input calls in from the UI
        /// thread.
        /// </summary>
        private readonly DirectShowBridge directShowBridge;
        private readonly DewarpPtzControlProxyBridge dewarpPtzControl;
        /// <summary>
        /// Null when the PTZ control could not be set up; then no animation ticks ever run.
        /// </summary>
        private Timer animationTimer;
        private Point anchorPoint;
        private double initialPan;
        private double initialTilt;
        private bool isDragging;
        /// <summary>
        /// Zoom is kept here rather than read back from the control, because EffectLevel and
        /// FieldOfView are both derived from it and cannot be turned back into one value.
        /// </summary>
        private double internalZoomFactor;
        private LinearInterpolator3D panTiltZoomInterpolator;
        private readonly object interpolatorLock = new object();
        private readonly object dewarpingTransformLock = new object();
        /// <summary>
        /// Repaints closer together than this are dropped; see RepaintVideo.
        /// </summary>
        private readonly TimeSpan minimumRepaintTimeSpan = TimeSpan.FromMilliseconds(10);
        private readonly TimeSpan interpolationDuration = TimeSpan.FromMilliseconds(250);
        private bool isDisposed = false;
        /// <summary>
        /// Filled only on dispose, so the PtzState getter can still answer after the controller is
        /// gone.
        /// </summary>
        private DewarpPtzState cachedPtzState = null;
        private TiltOrientation tiltOrientation;
        private DateTime lastInterpolation;
        private DateTime lastRepaint;

        /// <summary>
        /// Initializes a new instance of the <see cref="DewarpController"/> class.
        /// </summary>
        /// <param name="directShowBridge"></param>
        /// <param name="dewarpConfiguration">Initial configuration of dewarping.</param>
        public DewarpController(DirectShowBridge directShowBridge, DewarpConfiguration dewarpConfiguration)
        {
            Parameter.RequiresNotNull(directShowBridge);
            Parameter.RequiresNotNull(dewarpConfiguration);

            this.directShowBridge = directShowBridge;
            this.dewarpPtzControl = directShowBridge.GetVideoTransformProxyBridge();

            if (this.TryInitializeDewarpPtzControl(dewarpConfiguration))
            {
                // Starts at once and ticks every 16 ms, roughly 60 frames per second, to step any
                // active interpolation.
                this.animationTimer = new Timer(this.OnAnimationTick, null, 0, 16);
            }

            this.lastInterpolation = DateTime.Now;
            this.lastRepaint = DateTime.Now;
        }

        /// <summary>
        /// Occurs when zoom state changed.
        /// </summary>
        public event EventHandler<DewarpZoomEventArgs> ZoomStateChanged;

        /// <summary>
        /// Gets or sets the state of the dewarp ptz.
        /// </summary>
        public PtzState PtzState
        {
            get
            {
                // Synchronized returns null once disposed, so the getter falls back to the state
                // captured during disposal.
                return Synchronized(() =>
                {
                    return new PtzState(new DewarpPtzState(
                        this.dewarpPtzControl.Pan,
                        this.dewarpPtzControl.Tilt,
                        this.GetZoomInternal(),
                        this.dewarpPtzControl.FieldOfView,
                        this.dewarpPtzControl.EffectLevel,
                        this.isDragging));
                })
                ?? new PtzState(this.cachedPtzState);
            }

            set
            {
                // A null state restores the default view for the configured tilt orientation, so
                // setting null resets the view.
                var dewarpPtzState = value?.DewarpPtzState ?? DewarpPtzState.GetDefaultState(this.tiltOrientation);

                Synchronized(() =>
                {
                    this.dewarpPtzControl.Pan = dewarpPtzState.Pan;
                    this.dewarpPtzControl.Tilt = dewarpPtzState.Tilt;
                    this.internalZoomFactor = dewarpPtzState.Zoom;
                    // EffectLevel and FieldOfView are recomputed from zoom so the three stay
                    // consistent, as in SetZoomInternal.
                    this.dewarpPtzControl.EffectLevel = CalculateEffectLevel(dewarpPtzState.Zoom);
                    this.dewarpPtzControl.FieldOfView = CalculateFieldOfView(dewarpPtzState.Zoom);
                    this.isDragging = dewarpPtzState.IsDragging;
                    this.dewarpPtzControl.RedrawFrame();
                });
            }
        }

        /// <summary>
        /// Performs the actual disposal of the instance.
        /// </summary>
        public void Dispose()
        {
            Log.Debug("Disposing");
            // Disposal runs under the same lock as every action, so no action can run halfway
            // through it.
            this.Synchronized(this.DisposeInternal);
        }

        /// <summary>
        /// Enters a state for dragging the dewarp-image.
        /// </summary>
        /// <param name="initialPosition">must lie within the right hand side element</param>
        public void EnterDragState(Point initialPosition)
        {
            this.Synchronized(() =>
            {
                this.isDragging = true;
                this.anchorPoint = initialPosition;
                this.initialPan = this.dewarpPtzControl.Pan;
                this.initialTilt = this.dewarpPtzControl.Tilt;
            });
        }

        /// <summary>
        /// Drags the dewarp in window coordinates.
        /// </summary>
        /// <param name="currentPosition">Position of the drag in window coordinates.</param>
        /// <remarks>Must be called after <see cref="EnterDragState"/>. Will enter drag state if not already in drag state (defensive coding).</remarks>
        public void Drag(Point currentPosition)
        {
            // Without a prior EnterDragState, Drag does nothing.
            if (!this.isDragging)
            {
                return;
            }

            // The anchor is cleared when zoom crosses into or out of overview mid-drag; the drag
            // then restarts from the current point so the view does not jump.
            if (this.anchorPoint == default(Point))
            {
                this.EnterDragState(currentPosition);
            }

            this.Synchronized(() =>
            {
                this.DragInternal(currentPosition);
            });
        }

        /// <summary>
        /// Exits the drag state of the dewarp.
        /// </summary>
        /// <param name="exitPosition">The position for the exit of the drag state.</param>
        /// <remarks>
        /// If the exit position is near the press position then pressing the drag state has the result
        /// that the scene is zoomed into the point of press.
        /// If the exit position is not near the press position the scene is left where dragging left it.
        /// </remarks>
        public void ExitDragState(Point exitPosition)
        {
            if (!this.isDragging)
            {
                return;
            }

            // This is not under the lock, so it can race with Drag on another thread.
            this.isDragging = false;
            var exitStillThreshold = 0.1; // For determining wether mouse is in still position (no drag):

            // A move below 0.1 on both axes counts as a tap, which starts a zoom-to-point
            // animation instead of ending a drag.
            if (Math.Abs(exitPosition.X - this.anchorPoint.X) < exitStillThreshold &&
                Math.Abs(exitPosition.Y - this.anchorPoint.Y) < exitStillThreshold)
            {
                this.Synchronized(() =>
                {
                    this.ZoomToPoint(exitPosition);
                });
            }

            // Clear anchor:
            this.anchorPoint = default(Point);
        }

        /// <summary>
        /// Pans the image with the specified degrees.
        /// </summary>
        /// <param name="degrees">The degrees.</param>
        public void Pan(double degrees)
        {
            this.Synchronized(() =>
            {
                this.dewarpPtzControl.Pan += degrees;
                this.RepaintVideo();
            });
        }

        /// <summary>
        /// Tilts the image with the specfied degrees.
        /// </summary>
        /// <param name="degrees">The degrees.</param>
        public void Tilt(double degrees)
        {
            this.Synchronized(() =>
            {
                this.dewarpPtzControl.Tilt += degrees;
                this.RepaintVideo();
            });
        }

        /// <summary>
        /// Zooms the specified zoom factor.
        /// </summary>
        /// <param name="amount">The amount.</param>
        public void Zoom(double amount)
        {
            this.Synchronized(() =>
            {
                this.ZoomInternal(amount);
                this.RepaintVideo();
            });
        }

        /// <summary>
        /// Zooms the specified delta.
        /// </summary>
        /// <param name="delta">The delta.</param>
        /// <param name="zoomPosition">The zoom position.</param>
        public void Zoom(int delta, Point zoomPosition)
        {
            this.Synchronized(() =>
            {
                // If we are in overview:
                if (delta > 0 && this.IsInOverview())
                {
                    var orientation = this.dewarpPtzControl.GetTiltOrientation();
                    switch (orientation)
                    {
                        case TiltOrientation.Ceiling:
                            this.dewarpPtzControl.Tilt = -22.0;
                            break;
                        case TiltOrientation.Desk:
                            this.dewarpPtzControl.Tilt = 22.0;
                            break;
                        case TiltOrientation.Wall:
                            // Wall dewarping - Set pan and tilt to zoomPosition:
                            var arCoords = this.directShowBridge.GetImageCoords(zoomPosition);
                            double pan, tilt;
                            this.dewarpPtzControl.MapPoint(arCoords.X, arCoords.Y, out pan, out tilt);
                            this.dewarpPtzControl.Pan = pan;
                            this.dewarpPtzControl.Tilt = tilt;
                            break;
                        default:
                            break;
                    }
                }

                // Example: one standard wheel notch of 120 gives a zoom step of 0.6.
                var amount = delta * 0.005f;
                this.ZoomInternal(amount);
                this.RepaintVideo();
            });
        }

        /// <summary>
        /// Resets the zoom.
        /// </summary>
        public void ResetZoom()
        {
            // This uses only the interpolator lock, so it may run after disposal; the timer is
            // stopped by then, so nothing is animated.
            if (this.dewarpPtzControl == null)
            {
                return;
            }

            lock (this.interpolatorLock)
            {
                this.lastInterpolation = DateTime.Now;
                // Pan and tilt stay where they are; only zoom moves to 0, over about 6 ticks at
                // 0.18 per tick.
                this.panTiltZoomInterpolator = new LinearInterpolator3D(
                    this.dewarpPtzControl.Pan,
                    this.dewarpPtzControl.Pan,
                    this.dewarpPtzControl.Tilt,
                    this.dewarpPtzControl.Tilt,
                    this.GetZoomInternal(),
                    0,
                    0.18);
            }
        }

        /// <summary>
        /// Notifies the subscribers of zoom changed event.
        /// </summary>
        /// <param name="zoomFactor">Current state zoom factor.</param>
        private void NotifyZoomChanged(double zoomFactor)
        {
            this.ZoomStateChanged?.Invoke(this, new DewarpZoomEventArgs(zoomFactor));
        }

        /// <summary>
        /// Tries to init dewarp PTZ control.
        /// </summary>
        /// <param name="dewarpConfiguration">Initial configuration for PTZ</param>
        /// <returns>True if the configuration was successful</returns>
        private bool TryInitializeDewarpPtzControl(DewarpConfiguration dewarpConfiguration)
        {
            // The bridge may return no control; the controller is then built without an animation
            // timer.
            if (this.dewarpPtzControl == null)
            {
                Log.Error("Failed to initialize dewarp ptz control");
                return false;
            }

            this.tiltOrientation = dewarpConfiguration.TiltOrientation;
            var initial = dewarpConfiguration.InitialPtzState;
            this.internalZoomFactor = initial.Zoom;

            this.dewarpPtzControl.EffectLevel = CalculateEffectLevel(initial.Zoom);
            this.dewarpPtzControl.FieldOfView = CalculateFieldOfView(initial.Zoom);

            // The actual mathematical pan and tilt angles:
            this.dewarpPtzControl.Pan = initial.Pan;
            this.dewarpPtzControl.Tilt = initial.Tilt;

            this.initialPan = initial.Pan;
            this.initialTilt = initial.Tilt;

            return true;
        }

        /// <summary>
        /// Drags the dewarp by window coordinates.
        /// </summary>
        /// <param name="currentPosition">The drag position in window coordinates.</param>
        private void DragInternal(Point currentPosition)
        {
            lock (this.interpolatorLock)
            {
                // A drag cancels any zoom animation that is running, so the timer does not fight
                // the user's input.
                this.panTiltZoomInterpolator = null;
            }

            double xDelta = 0.0;
            double yDelta = 0.0;

            if (this.IsInOverview())
            {
                // #BugID 21273 -- No drag if press is close to the poles.
                var arCoords = this.directShowBridge.GetImageCoords(this.anchorPoint);
                double pressAzimuth;
                double pressPolar;
                this.dewarpPtzControl.MapPoint(arCoords.X, arCoords.Y, out pressAzimuth, out pressPolar);

                // Presses within 5 degrees of a pole give unstable azimuths, so the drag is
                // ignored there.
                if (Math.Abs(Math.Abs(pressPolar) - 90) > 5.0)
                {
                    var arCoords2 = this.directShowBridge.GetImageCoords(currentPosition);
                    double dragAzimuth;
                    double dragPolar;
                    this.dewarpPtzControl.MapPoint(arCoords2.X, arCoords2.Y, out dragAzimuth, out dragPolar);

                    // In overview only pan follows the drag, as the difference in azimuth between
                    // the press and the current point.
                    xDelta = pressAzimuth - dragAzimuth;
                }
            }
            else
            {
                double minimumAzimuth;
                double maximumAzimuth;
                double minimumPolar;
                double maximumPolar;
                double dummy;

                // Samples the angular span at the image edges for each mount, so pixel movement
                // can be scaled into degrees.
                switch (this.dewarpPtzControl.GetTiltOrientation())
                {
                    case TiltOrientation.Ceiling:
                        this.dewarpPtzControl.MapPoint(0.0, 0.0, out minimumAzimuth, out dummy);
                        this.dewarpPtzControl.MapPoint(1.0, 0.0, out maximumAzimuth, out dummy);
                        this.dewarpPtzControl.MapPoint(0.5, 0.0, out dummy, out minimumPolar);
                        this.dewarpPtzControl.MapPoint(0.5, 1.0, out dummy, out maximumPolar);
                        break;
                    case TiltOrientation.Desk:
                        this.dewarpPtzControl.MapPoint(0.0, 1.0, out minimumAzimuth, out dummy);
                        this.dewarpPtzControl.MapPoint(1.0, 1.0, out maximumAzimuth, out dummy);
                        this.dewarpPtzControl.MapPoint(0.5, 0.0, out dummy, out minimumPolar);
                        this.dewarpPtzControl.MapPoint(0.5, 1.0, out dummy, out maximumPolar);
                        break;
                    case TiltOrientation.Wall:
                        this.dewarpPtzControl.MapPoint(0.0, 0.5, out minimumAzimuth, out dummy);
                        this.dewarpPtzControl.MapPoint(1.0, 0.5, out maximumAzimuth, out dummy);
                        this.dewarpPtzControl.MapPoint(0.5, 0.0, out dummy, out minimumPolar);
                        this.dewarpPtzControl.MapPoint(0.5, 1.0, out dummy, out maximumPolar);
                        break;
                    default:
                        minimumAzimuth = 0.0;
                        maximumAzimuth = 0.0;
                        minimumPolar = 0.0;
                        maximumPolar = 0.0;
                        break;
                }

                var destinationRectangle = this.directShowBridge.GetDestinationRectangle();

                // Example: a 100 px drag across an 800 px wide view spanning 60 degrees of azimuth
                // pans by 7.5 degrees.
                xDelta = (this.anchorPoint.X - currentPosition.X) * (maximumAzimuth - minimumAzimuth) / destinationRectangle.Width;
                yDelta = (this.anchorPoint.Y - currentPosition.Y) * (maximumPolar - minimumPolar) / destinationRectangle.Height;
            }

            this.dewarpPtzControl.Pan = this.initialPan + xDelta;
            this.dewarpPtzControl.Tilt = this.initialTilt + yDelta;
            this.RepaintVideo();
        }

        /// <summary>
        /// Zooms by passing a zoom factor.
        /// </summary>
        /// <param name="zoomFactor">The zoom factor.</param>
        private void ZoomInternal(double zoomFactor)
        {
            // Read before the zoom changes, so a crossing into or out of overview can be detected.
            var priorInOverview = this.IsInOverview();

            this.SetZoomInternal(this.GetZoomInternal() + zoomFactor);

            // If we are transitioning out from overview / into overview / between semi curve state and full curve state:
            if (priorInOverview != this.IsInOverview() && this.isDragging)
            {
                this.anchorPoint = default(Point);
            }
        }

        /// <summary>
        /// Gets the zoom factor from internal memory.
        /// </summary>
        /// <returns>The current zoom factor.</returns>
        private double GetZoomInternal()
        {
            return this.internalZoomFactor;
        }

        /// <summary>
        /// Sets the zoom factor to internal memory.
        /// </summary>
        /// <param name="zoomFactor">The zoom factor.</param>
        private void SetZoomInternal(double zoomFactor)
        {
            var oldZoomFactor = this.GetZoomInternal();
            var delta = zoomFactor - oldZoomFactor;
            var newZoomFactor = zoomFactor;

            // #BugId 15189 - Handle zoom over/under 0-boundry
            if (zoomFactor < 0.1)
            {
                if (delta < 0)
                {
                    newZoomFactor = 0.0;
                }
                else if (delta > 0)
                {
                    newZoomFactor = 0.1;
                }
            }

            this.internalZoomFactor = newZoomFactor;

            this.dewarpPtzControl.EffectLevel = CalculateEffectLevel(this.internalZoomFactor);
            this.dewarpPtzControl.FieldOfView = CalculateFieldOfView(this.internalZoomFactor);

            // #BugID 19274 -- Wall dewarping: Gradual zoom out end up panned from zero, which is not what the bus guy assumes.
            if (this.dewarpPtzControl.GetTiltOrientation() == TiltOrientation.Wall && this.IsInOverview())
            {
                this.dewarpPtzControl.Pan = 0.0;
                this.dewarpPtzControl.Tilt = 0.0;
            }

            // Raised while the controller lock is held; handlers should not call back in from
            // another thread and wait for it.
            this.NotifyZoomChanged(this.internalZoomFactor);
        }

        /// <summary>
        /// Calculates the effect level for a given zoom factor
        /// </summary>
        /// <param name="zoomFactor">The zoom factor</param>
        /// <returns>The corresponding effekt level</returns>
        private static double CalculateEffectLevel(double zoomFactor)
        {
            // Rises linearly, reaching full effect at zoom 10 and staying at 1 above that. Zoom 0
            // gives 0, which is what IsInOverview tests.
            return Math.Min(0.1 * zoomFactor, 1);
        }

        /// <summary>
        /// Calculates the field of view for a given zoom factor
        /// </summary>
        /// <param name="zoomFactor">The zoom factor</param>
        /// <returns>The corresponding field of view</returns>
        private static double CalculateFieldOfView(double zoomFactor)
        {
            if (zoomFactor > 0)
            {
                // Stays at 50 degrees up to zoom 10, then narrows 2 degrees per unit; for example
                // zoom 13 gives 44. It reaches 0 at zoom 35 and goes negative beyond that.
                return 50.0 - 2 * Math.Max(zoomFactor - 10.0, 0);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Turns a point on the rendered image into an interpolation animation to zoom to the given point.
        /// <remarks>
        /// May only call if the engine is in the overview mode.
        /// </remarks>
        /// </summary>
        /// <param name="zoomPosition">The zoom position.</param>
        private void ZoomToPoint(Point zoomPosition)
        {
            var zoomFactor = this.GetZoomInternal();

            if (this.IsInOverview())
            {
                // A tap from overview zooms in to 13. Otherwise the current zoom is kept and only
                // the view moves.
                zoomFactor = 13.0;
            }

            var arCoords = this.directShowBridge.GetImageCoords(zoomPosition);

            double xAzimuth;
            double yTilt;
            this.dewarpPtzControl.MapPoint(arCoords.X, arCoords.Y, out xAzimuth, out yTilt);

            // Reduce the angle into [ -180, 180 ]
            var currentAzimuth = this.dewarpPtzControl.Pan;
            // Only corrects a target more than 180 degrees above the current pan, so the animation
            // takes the short way round in that direction.
            xAzimuth = xAzimuth - currentAzimuth > 180 ? xAzimuth - 360 : xAzimuth;

            lock (this.interpolatorLock)
            {
                this.lastInterpolation = DateTime.Now;
                this.panTiltZoomInterpolator = new LinearInterpolator3D(
                    currentAzimuth,
                    xAzimuth,
                    this.dewarpPtzControl.Tilt,
                    yTilt,
                    this.GetZoomInternal(),
                    zoomFactor,
                    0.09);
            }
        }

        /// <summary>
        /// Determines whether the specific dewarp transform instance is in the overview mode.
        /// </summary>
        /// <returns>True if the transform is in the overview mode.</returns>
        private bool IsInOverview()
        {
            // A tolerance is used rather than an exact comparison with 0, because the level is a
            // computed floating-point value.
            return Math.Abs(this.dewarpPtzControl.EffectLevel) < 0.0001;
        }

        /// <summary>
        /// Synchronizeds the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        private void Synchronized(Action action)
        {
            lock (this.dewarpingTransformLock)
            {
                if (this.isDisposed || this.dewarpPtzControl == null)
                {
                    return;
                }

                action();
            }
        }

        /// <summary>
        /// Performs a synchronized action on given function.
        /// </summary>
        /// <typeparam name="T">The type of return for the work function.</typeparam>
        /// <param name="work">The work function.</param>
        /// <returns>The value for the given work function.</returns>
        private T Synchronized<T>(Func<T> work)
        {
            lock (this.dewarpingTransformLock)
            {
                return this.isDisposed || this.dewarpPtzControl == null ? default(T) : work();
            }
        }

        /// <summary>
        /// Repaint dewarped video stream
        /// </summary>
        /// <remarks>
        /// Skips the repaint if the previous one happened less than the minimum repaint time span ago.
        /// </remarks>
        private void RepaintVideo()
        {
            var timestamp = DateTime.Now;
            // Dropped repaints are not queued; the next call after the 10 ms window paints the
            // latest state.
            if (timestamp - this.lastRepaint < this.minimumRepaintTimeSpan)
            {
                return;
            }

            this.lastRepaint = timestamp;
            this.dewarpPtzControl.RedrawFrame();
        }

        /// <summary>
        /// Disposes the internal.
        /// </summary>
        private void DisposeInternal()
        {
            // 使用ManualResetEvent等待计时器释放
            using (ManualResetEvent waitHandle = new ManualResetEvent(false))
            {
                // Waits until any running timer callback has finished before the state is
                // captured, so a tick cannot change it afterwards. Dispose returns false if the
                // timer was already disposed.
                if (this.animationTimer?.Dispose(waitHandle) ?? false)
                {
                    waitHandle.WaitOne(System.Threading.Timeout.Infinite);
                    this.animationTimer = null;
                }
            }

            this.cachedPtzState = new DewarpPtzState(
                this.dewarpPtzControl.Pan,
                this.dewarpPtzControl.Tilt,
                this.GetZoomInternal(),
                this.dewarpPtzControl.FieldOfView,
                this.dewarpPtzControl.EffectLevel,
                this.isDragging);

            // Mark as disposed
            this.isDisposed = true;
        }
    }
}
