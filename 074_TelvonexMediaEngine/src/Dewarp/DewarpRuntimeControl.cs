/*
 * Turns pan, tilt, zoom and drag input into writes on a dewarp PTZ control taken from the
 * DirectShow bridge, and animates them from a 16 ms timer. Public calls run their work through
 * Synchronized, which holds dewarpingTransformLock and skips the work once disposed. Zoom is
 * stored as a separate number, and the effect level and field of view are derived from it; an
 * effect level of about zero counts as overview. Each timer tick first advances the interpolator
 * started by a click zoom, then applies speeds left by drags, wheel or momentum calls, shrinking
 * them each tick. Drags are measured against a reference transform that is copied from the live
 * control when the drag starts.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Dewarp.Data;
using Telvonex.MediaEngine.Dewarp.Private;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using ValleRa;
using MediaEngine_Intermediate_DirectShow;

namespace Telvonex.MediaEngine.Dewarp
{
    internal class DewarpRuntimeControl : IDewarpRuntimeControl
    {
        #region Fields

        /// <summary>
        /// Used to turn screen points into image coordinates and to read the destination rectangle
        /// that drag distances are scaled by.
        /// </summary>
        private readonly DirectShowBridge              directShowBridge;
        /// <summary>
        /// Holds the pan, tilt, effect level and field of view copied at drag start, so drag
        /// offsets are mapped against that fixed state and not against the view as it moves. It is
        /// released as a COM object in Dispose.
        /// </summary>
        private readonly IDewarpingTransform           referenceDewarpingTransform = new DewarpingTransform();
        /// <summary>
        /// May be null when the bridge returns none; the constructor then creates no animation
        /// timer.
        /// </summary>
        private readonly DewarpPtzControlProxyBridge   dewarpPtzControl;
        /// <summary>
        /// Guards panTiltZoomInterpolator and lastInterpolation, which the timer thread and the
        /// drag and click paths both replace.
        /// </summary>
        private readonly object                        interpolatorLock = new object();
        private readonly object                        dewarpingTransformLock = new object();

        /// <remarks> All public calls to <see cref="MediaEngine_Intermediate_DirectShow.DirectShowBridge.IDewarpPtzControl"/> must also hold the <see cref="dewarpingTransformLock"/>. </remarks>
        private Timer                    animationTimer;
        /// <summary>
        /// Screen point where the current drag started; default(Point) means not set, and Drag then
        /// takes a new snapshot at the current point.
        /// </summary>
        private Point                    anchorPoint;
        private bool                     isDragging = false;
        /// <summary>
        /// Per-tick speeds that OnAnimationTick adds to the view and then shrinks until they fall
        /// below 0.1.
        /// </summary>
        private double                   panSpeed = 0;
        private double                   tiltSpeed = 0;
        private double                   zoomSpeed = 0;
        /// <summary>
        /// The previous drag offsets; the momentum speed comes from the change between two drag
        /// samples.
        /// </summary>
        private double                   lastRelativePan = 0;
        private double                   lastRelativeTilt = 0;
        /// <summary>
        /// Zoom value that effect level and field of view are derived from; 0 is overview.
        /// </summary>
        private double                   internalZoomFactor = 0.0;
        /// <summary>
        /// Null while no click-zoom animation is running.
        /// </summary>
        private LinearInterpolator3D     panTiltZoomInterpolator;
        private bool                     isDisposed = false;
        /// <summary>
        /// Snapshot taken in Dispose and returned by the PtzState getter after disposal.
        /// </summary>
        private DewarpPtzState           cachedPtzState;
        /// <summary>
        /// Configured orientation, used here only to pick the default state when PtzState is set to
        /// null.
        /// </summary>
        private TiltOrientation          tiltOrientation;

        /// <remarks> So that we can interpolate at non 16 ms intervals. </remarks>
        private DateTime lastInterpolation;

        /// <remarks> For performance reasons we don't want to repaint too often </remarks>
        private DateTime                                    lastRepaint;

        /// <remarks> Used to limit the refresh rate. </remarks>
        private readonly TimeSpan                           minimumRepaintTimeSpan = TimeSpan.FromMilliseconds(10);

        /// <summary>
        /// Elapsed time divided by this gives the step passed to the interpolator; a 16 ms gap
        /// gives 16 / 250 = 0.064.
        /// </summary>
        private readonly TimeSpan                           interpolationDuration = TimeSpan.FromMilliseconds(250);

        #endregion

        #region Events

        /// <summary>
        /// Raised from SetZoomInternal, so it can fire on the timer thread as well as on the
        /// caller's thread.
        /// </summary>
        public event EventHandler<DewarpZoomEventArgs> ZoomStateChanged;

        #endregion

        public DewarpRuntimeControl(DirectShowBridge directShowBridge, DewarpConfiguration dewarpConfiguration)
        {
            Parameter.RequiresNotNull(directShowBridge);
            Parameter.RequiresNotNull(dewarpConfiguration);

            this.directShowBridge = directShowBridge;
            dewarpPtzControl = directShowBridge.GetVideoTransformProxyBridge();

            if (TryInitializeDewarpPtzControl(dewarpConfiguration))
            {
                // Fires at once and then every 16 ms on a thread-pool thread; no timer exists when
                // the PTZ control could not be set up.
                animationTimer = new Timer(OnAnimationTick, null, 0, 16);
            }

            // Gives the first interpolation step and the first repaint throttle a starting time.
            lastInterpolation = DateTime.Now;
            lastRepaint = DateTime.Now;
        }

        #region Public Interface Implementations

        public PtzState PtzState
        {
            get
            {
                // After disposal Synchronized returns null here, so the getter falls back to the
                // state cached in Dispose.
                return Synchronized(() => new PtzState(
                    new DewarpPtzState(
                        dewarpPtzControl.Pan,
                        dewarpPtzControl.Tilt,
                        GetZoomInternal(),
                        dewarpPtzControl.FieldOfView,
                        dewarpPtzControl.EffectLevel,
                        isDragging)))
                    ?? new PtzState(cachedPtzState);
            }

            set
            {
                // A null value, or one without a dewarp state, resets to the default state for the
                // configured orientation.
                var ptzState = value?.DewarpPtzState ?? DewarpPtzState.GetDefaultState(tiltOrientation);

                Synchronized(() =>
                {
                    dewarpPtzControl.Pan = ptzState.Pan;
                    dewarpPtzControl.Tilt = ptzState.Tilt;
                    // Stored directly, so the below-0.1 snapping and the zoom event of
                    // SetZoomInternal do not apply to this path.
                    internalZoomFactor = ptzState.Zoom;
                    dewarpPtzControl.EffectLevel = CalculateEffectLevel(ptzState.Zoom);
                    dewarpPtzControl.FieldOfView = CalculateFieldOfView(ptzState.Zoom);
                    isDragging = ptzState.IsDragging;
                });
                // Redraws outside the lock and without the 10 ms throttle of RepaintVideo.
                dewarpPtzControl.RedrawFrame();
            }
        }

        public void Dispose()
        {
            Log.Debug("Disposing");

            Synchronized(() =>
            {
                using (var disposedSignal = new ManualResetEvent(false))
                {
                    // Timer.Dispose(WaitHandle) signals once any running callback ends, and
                    // returns false when the timer is null. Waiting here while holding the lock is
                    // why the tick only tries to take that lock.
                    var disposeSuccessful = animationTimer?.Dispose(disposedSignal) ?? false;
                    if (disposeSuccessful)
                    {
                        disposedSignal.WaitOne();
                        animationTimer = null;
                    }
                }

                // Taken before isDisposed is set, because afterwards Synchronized no longer runs
                // work and the getter reads this cache.
                cachedPtzState = new DewarpPtzState(
                    dewarpPtzControl.Pan,
                    dewarpPtzControl.Tilt,
                    GetZoomInternal(),
                    dewarpPtzControl.FieldOfView,
                    dewarpPtzControl.EffectLevel,
                    isDragging);

                Marshal.ReleaseComObject(referenceDewarpingTransform);
                isDisposed = true;
            });
        }

        /// <summary>
        /// Copies the live view into the reference transform; DragInternal later maps points
        /// through this copy, not through the moving view.
        /// </summary>
        public void EnterDragState(Point initialPosition)
        {
            isDragging = true;
            anchorPoint = initialPosition;

            referenceDewarpingTransform.EffectLevel = dewarpPtzControl.EffectLevel;
            referenceDewarpingTransform.Pan = dewarpPtzControl.Pan;
            referenceDewarpingTransform.Tilt = dewarpPtzControl.Tilt;
            referenceDewarpingTransform.FieldOfView = dewarpPtzControl.FieldOfView;
        }

        public void Drag(Point currentPosition)
        {
            if (!isDragging)
            {
                return;
            }

            // The anchor is cleared after ExitDragState and when a zoom crosses the overview
            // boundary during a drag; taking a new snapshot here lets the drag go on from the
            // current point.
            if (anchorPoint == default(Point))
            {
                EnterDragState(currentPosition);
            }

            Synchronized(() => DragInternal(currentPosition));
        }

        public void ExitDragState(Point exitPosition)
        {
            if (!isDragging)
            {
                return;
            }

            // Cleared so the next drag's first momentum sample is measured from zero.
            lastRelativePan = 0;
            lastRelativeTilt = 0;
            isDragging = false;

            // Double-click zooming. Uses Points because x and y telvonex might need different resolutions.
            const double epsilon = 0.1;
            // A release within 0.1 of the anchor counts as a click. A click stops a moving view;
            // on a still view it starts an animated zoom toward the clicked point.
            if (Math.Abs(exitPosition.X - anchorPoint.X) < epsilon && Math.Abs(exitPosition.Y - anchorPoint.Y) < epsilon)
            {
                if (HasMomentum())
                {
                    panSpeed = 0;
                    tiltSpeed = 0;
                    zoomSpeed = 0;
                }
                else
                {
                    Synchronized(() => ZoomToPoint(exitPosition));
                }
            }

            anchorPoint = default(Point);
        }

        /// <summary>
        /// Adds the degrees at once. With applyMomentum the same amount becomes the per-tick speed;
        /// for example, 2 keeps adding 2, 1.25, 0.78 and so on, dividing by 1.6 each tick until it
        /// drops below 0.1.
        /// </summary>
        public void Pan( double degrees, bool applyMomentum = false )
        {
            Synchronized(() =>
            {
                dewarpPtzControl.Pan += degrees;
                RepaintVideo();
            });

            if (applyMomentum)
            {
                panSpeed = degrees;
            }
        }

        /// <summary>
        /// Same pattern as Pan, applied to tilt.
        /// </summary>
        public void Tilt( double degrees, bool applyMomentum = false )
        {
            Synchronized(() =>
            {
                dewarpPtzControl.Tilt += degrees;
                RepaintVideo();
            });

            if (applyMomentum)
            {
                tiltSpeed = degrees;
            }
        }

        /// <summary>
        /// Same pattern as Pan, but the timer divides zoom speed by 1.2 per tick, so zoom keeps
        /// moving longer.
        /// </summary>
        public void Zoom( double amount, bool applyMomentum = false )
        {
            Synchronized(() =>
            {
                ZoomInternal(amount);
                RepaintVideo();
            });

            if (applyMomentum)
            {
                zoomSpeed = amount;
            }
        }

        public void Zoom( int delta, Point zoomPosition)
        {
            Synchronized(() =>
            {
                // Zooming in from overview first points the view: wall and ceiling get a fixed
                // tilt of -22 or 22, and desktop turns toward the point under the cursor.
                if (delta > 0 && IsInOverview())
                {
                    // Center pan/tilt first
                    var tiltOrientation = Converters.FromInternalTiltOrientation(dewarpPtzControl.GetTiltOrientation());
                    switch (tiltOrientation)
                    {
                        case TiltOrientation.Wall:
                            dewarpPtzControl.Tilt = -22;
                            break;
                        case TiltOrientation.Ceiling:
                            dewarpPtzControl.Tilt = 22;
                            break;
                        case TiltOrientation.Desktop:
                        {
                            var pixelCoordinates = directShowBridge.GetImageCoords(zoomPosition);

                            double newPan, newTilt;
                            dewarpPtzControl.MapPoint(pixelCoordinates.X, pixelCoordinates.Y, out newPan, out newTilt);

                            dewarpPtzControl.Pan = newPan;
                            dewarpPtzControl.Tilt = newTilt;

                            break;
                        }
                    }
                }

                // Zoom to given point
                const float factor = 0.005f;
                const double momentumBuildup = 0.5;

                // For example, delta 120 gives 0.6, and the speed below becomes 0.3.
                var zoomFactor = delta * factor;
                // The zoom is applied at once only when zoom momentum already exists; from rest,
                // this call only sets the speed and the next tick applies it.
                if (Math.Abs(zoomSpeed) > double.Epsilon)
                {
                    ZoomInternal(zoomFactor);
                    RepaintVideo();
                }

                // Replaces the speed instead of adding to it, so fast wheel turns do not stack up
                // speed.
                zoomSpeed = momentumBuildup * zoomFactor;
            });
        }

        /// <summary>
        /// The tick applies -10, which drops zoom below 0.1 and snaps it to 0. The speed then
        /// shrinks by 1.2 each tick, and each later tick keeps zoom at 0 until the speed falls
        /// below 0.1.
        /// </summary>
        public void ResetZoom()
        {
            // A bit hacky, but works.
            zoomSpeed = -10;
        }

        #endregion

        #region Msc. Private Methods

        private void NotifyZoomChanged( double zoomFactor )
        {
            // Copies the handler to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null call.
            var handlers = ZoomStateChanged;
            handlers?.Invoke(this, new DewarpZoomEventArgs(zoomFactor));
        }

        private bool TryInitializeDewarpPtzControl(DewarpConfiguration dewarpConfiguration)
        {
            if (dewarpPtzControl == null)
            {
                Log.Error("Failed to initialize dewarp ptz control");
                return false;
            }

            // The reference transform takes its orientation from the control, while the field
            // keeps the configured orientation.
            referenceDewarpingTransform.TiltOrientation = dewarpPtzControl.GetTiltOrientation();
            this.tiltOrientation = dewarpConfiguration.TiltOrientation;

            var lensProfile = new[] { dewarpConfiguration.LensProfile.X, dewarpConfiguration.LensProfile.Y, dewarpConfiguration.LensProfile.Z };
            referenceDewarpingTransform.LensProfile = lensProfile;

            var ptzState = dewarpConfiguration.InitialPtzState;
            dewarpPtzControl.EffectLevel = CalculateEffectLevel(ptzState.Zoom);
            dewarpPtzControl.FieldOfView = CalculateFieldOfView(ptzState.Zoom);
            dewarpPtzControl.Pan = ptzState.Pan;
            dewarpPtzControl.Tilt = ptzState.Tilt;

            // Seeds the reference transform so a drag that skips EnterDragState still has starting
            // angles.
            referenceDewarpingTransform.Pan = ptzState.Pan;
            referenceDewarpingTransform.Tilt = ptzState.Tilt;

            return true;
        }

        /// <remarks> So that we don't have conflicts with the momentum logic. </remarks>
        private void DragInternal(Point currentPosition)
        {
            // A drag stops any running click-zoom animation.
            lock (interpolatorLock)
            {
                panTiltZoomInterpolator = null;
            }

            double relativePan = 0, relativeTilt = 0;

            // In overview only pan changes: the difference between the pan angles mapped under the
            // anchor and under the current point.
            if (IsInOverview())
            {
                var anchorPointCoords = directShowBridge.GetImageCoords(anchorPoint);

                double anchorPointPan, anchorPointTilt;
                referenceDewarpingTransform.MapPoint(anchorPointCoords.X, anchorPointCoords.Y, out anchorPointPan, out anchorPointTilt);

                const int atEdgeThreshold = 5;
                // Pan is computed only when the anchor's tilt is more than 5 degrees from ±90; for
                // example, a tilt of 87 gives |87 - 90| = 3 and no pan.
                var atTopOrBottomEdge = Math.Abs(Math.Abs(anchorPointTilt) - 90) > atEdgeThreshold;
                if (atTopOrBottomEdge)
                {
                    var pixelsCoords = directShowBridge.GetImageCoords(currentPosition);

                    double currentPointPan, currentPointTilt;
                    referenceDewarpingTransform.MapPoint(pixelsCoords.X, pixelsCoords.Y, out currentPointPan, out currentPointTilt);

                    relativePan = anchorPointPan - currentPointPan;
                }
            }
            else
            {
                // Maps the view's edges through the reference transform to get its angle span on
                // each axis, then scales pixel movement by span over screen size. For example, a
                // 60 degree span on a 600 px width turns a 100 px drag into 10 degrees.
                double left, right, bottom, top, dummy;

                switch (Converters.FromInternalTiltOrientation(dewarpPtzControl.GetTiltOrientation()))
                {
                    case TiltOrientation.Wall:
                        referenceDewarpingTransform.MapPoint(0, 0, out left, out dummy);
                        referenceDewarpingTransform.MapPoint(1, 0, out right, out dummy);

                        referenceDewarpingTransform.MapPoint(0.5, 0, out dummy, out top);
                        referenceDewarpingTransform.MapPoint(0.5, 1, out dummy, out bottom);
                        break;
                    case TiltOrientation.Ceiling:
                        referenceDewarpingTransform.MapPoint(0, 1, out left, out dummy);
                        referenceDewarpingTransform.MapPoint(1, 1, out right, out dummy);

                        referenceDewarpingTransform.MapPoint(0.5, 0, out dummy, out top);
                        referenceDewarpingTransform.MapPoint(0.5, 1, out dummy, out bottom);
                        break;
                    case TiltOrientation.Desktop:
                        referenceDewarpingTransform.MapPoint(0, 0.5, out left, out dummy);
                        referenceDewarpingTransform.MapPoint(1, 0.5, out right, out dummy);

                        referenceDewarpingTransform.MapPoint(0.5, 0, out dummy, out top);
                        referenceDewarpingTransform.MapPoint(0.5, 1, out dummy, out bottom);
                        break;
                    default:
                        // An unknown orientation gives a span of zero, so dragging does not move
                        // the view.
                        bottom = top = right = left = 0.0;
                        break;
                }

                var screenRectangle = directShowBridge.GetDestinationRectangle();

                relativePan = (anchorPoint.X - currentPosition.X) * (right - left) / screenRectangle.Width;
                relativeTilt = (anchorPoint.Y - currentPosition.Y) * (bottom - top) / screenRectangle.Height;
            }

            // Adds the offset to the drag-start angles, not to the live ones, so repeated Drag
            // calls do not add up.
            dewarpPtzControl.Pan = referenceDewarpingTransform.Pan + relativePan;
            dewarpPtzControl.Tilt = referenceDewarpingTransform.Tilt + relativeTilt;
            RepaintVideo();

            // For example, offsets of 5 and then 7 degrees give a pan speed of 4 × (7 - 5) = 8 for
            // the timer to carry on after release.
            const int momentumScaler = 4;
            panSpeed = momentumScaler * (relativePan - lastRelativePan);
            tiltSpeed = momentumScaler * (relativeTilt - lastRelativeTilt);
            lastRelativePan = relativePan;
            lastRelativeTilt = relativeTilt;
        }
        
        /// <summary>
        /// When a zoom crosses the overview boundary during a drag, the anchor is cleared so that
        /// the next Drag takes a new snapshot for the other mapping.
        /// </summary>
        private void ZoomInternal(double zoomFactor)
        {
            var wasOverview = IsInOverview();

            SetZoomInternal(GetZoomInternal() + zoomFactor);

            if (wasOverview != IsInOverview() && isDragging)
            {
                anchorPoint = default(Point);
            }
        }

        private double GetZoomInternal()
        {
            return internalZoomFactor;
        }

        /// <summary>
        /// Values below 0.1 snap by direction: going down gives 0 (overview) and going up gives
        /// 0.1. For example, 0 + 0.03 gives 0.1, and 0.15 - 0.1 gives 0. A delta of 0 keeps the
        /// value.
        /// </summary>
        private void SetZoomInternal(double zoomFactor)
        {
            var delta = zoomFactor - GetZoomInternal();

            var newZoomFactor = zoomFactor;
            if (zoomFactor < 0.1)
            {
                if(delta < 0)
                {
                    newZoomFactor = 0;
                }
                else if(delta > 0)
                {
                    newZoomFactor = 0.1;
                }
            }

            internalZoomFactor = newZoomFactor;
            dewarpPtzControl.EffectLevel = CalculateEffectLevel(internalZoomFactor);
            dewarpPtzControl.FieldOfView = CalculateFieldOfView(internalZoomFactor);

            var tiltOrientation = Converters.FromInternalTiltOrientation(dewarpPtzControl.GetTiltOrientation());
            // In desktop overview, pan and tilt are reset to 0.
            if (tiltOrientation == TiltOrientation.Desktop && IsInOverview())
            {
                dewarpPtzControl.Pan = 0;
                dewarpPtzControl.Tilt = 0;
            }

            // Raised on every set, even when the value is unchanged.
            NotifyZoomChanged(internalZoomFactor);
        }

        /// <summary>
        /// The effect level grows by 0.1 per zoom unit and is capped at 1.0 from zoom 10; for
        /// example, zoom 5 gives 0.5.
        /// </summary>
        private static double CalculateEffectLevel(double zoomFactor)
        {
            return Math.Min(0.1 * zoomFactor, 1.0);
        }

        /// <summary>
        /// Field of view stays at 50 up to zoom 10 and then shrinks by 2 per unit; zoom 13 gives
        /// 44, and zoom 0 or less gives 0.
        /// </summary>
        private static double CalculateFieldOfView(double zoomFactor)
        {
            if (zoomFactor > 0)
            {
                return 50 - 2 * Math.Max(zoomFactor - 10, 0);
            }

            return 0;
        }

        /// <summary>
        /// From overview the target zoom is 13 (effect level 1.0, field of view 44); otherwise the
        /// zoom stays the same and only pan and tilt move to the clicked point.
        /// </summary>
        private void ZoomToPoint(Point zoomPosition)
        {
            var targetEffect = GetZoomInternal();
            if (IsInOverview())
            {
                targetEffect = 13;
            }

            var pixelCoordinates = directShowBridge.GetImageCoords(zoomPosition);

            double newPan, newTilt;
            dewarpPtzControl.MapPoint(pixelCoordinates.X, pixelCoordinates.Y, out newPan, out newTilt);

            var currentPan = dewarpPtzControl.Pan;
            //Fix to not spin a lot
            if (newPan - currentPan > 180)
            {
                // For example, a current pan of 10 and a target of 350 give a difference of 340,
                // so the target becomes -10 and the animation turns 20 degrees instead of 340.
                newPan -= 360;
            }

            const double animationDurationInS = 0.09;
            lock (interpolatorLock)
            {
                // Resets the time so the first tick's step is measured from when the animation
                // starts.
                lastInterpolation = DateTime.Now;
                panTiltZoomInterpolator = new LinearInterpolator3D(currentPan, newPan,
                    dewarpPtzControl.Tilt, newTilt,
                    GetZoomInternal(), targetEffect,
                    animationDurationInS);
            }
        }

        /// <summary>
        /// With the effect level at 0.1 × zoom and the below-0.1 snapping, this holds when zoom is
        /// 0.
        /// </summary>
        private bool IsInOverview()
        {
            // Don't compare with == . There are rounding errors.
            return Math.Abs(dewarpPtzControl.EffectLevel) < 0.0001;
        }

        private bool HasMomentum()
        {
            return Math.Abs(panSpeed) > double.Epsilon || Math.Abs(tiltSpeed) > double.Epsilon || Math.Abs(zoomSpeed) > double.Epsilon;
        }

        /// <summary>
        /// Runs on a timer thread, in parallel with public calls made from other threads.
        /// </summary>
        private void OnAnimationTick(object state)
        {
            var forceRepaint = false;
            lock (interpolatorLock)
            {
                if (panTiltZoomInterpolator != null)
                {
                    var now = DateTime.Now;
                    // TimeSpan.Milliseconds is the 0–999 part of the span; a 16 ms gap gives a
                    // step of 0.064.
                    var distance = (double) ((now - lastInterpolation).Milliseconds) / interpolationDuration.Milliseconds;
                    lastInterpolation = now;

                    if (panTiltZoomInterpolator.TryIncrement(distance))
                    {
                        dewarpPtzControl.Pan = panTiltZoomInterpolator.CurrentX;
                        dewarpPtzControl.Tilt = panTiltZoomInterpolator.CurrentY;
                        SetZoomInternal(panTiltZoomInterpolator.CurrentZ);
                        forceRepaint = true;
                    }
                    else
                    {
                        // When the interpolator can no longer step, it is cleared and the
                        // animation ends.
                        panTiltZoomInterpolator = null;
                    }
                }
            }

            // Momentum waits while a drag is in progress, so it does not fight the pointer.
            if (!isDragging && HasMomentum())
            {
                // Momentum and the click-zoom animation exclude each other; momentum wins.
                lock (interpolatorLock)
                {
                    panTiltZoomInterpolator = null;
                }
                // These writes hold dewarpingTransformLock. It is only tried, since Dispose holds
                // it while waiting for this tick to finish; a busy lock defers to the next tick.
                if (!Monitor.TryEnter(dewarpingTransformLock))
                {
                    return;
                }
                try
                {
                    // Dispose can finish between the tick starting and the lock being taken, so
                    // the disposed flag is checked again here.
                    if (isDisposed)
                    {
                        return;
                    }
                    dewarpPtzControl.Pan += panSpeed;
                    dewarpPtzControl.Tilt += tiltSpeed;
                    ZoomInternal(zoomSpeed);
                }
                finally
                {
                    Monitor.Exit(dewarpingTransformLock);
                }
                forceRepaint = true;

                // Slow down
                panSpeed /= 1.6;
                tiltSpeed /= 1.6;
                zoomSpeed /= 1.2;

                // Speeds below 0.1 are set to zero so that HasMomentum can become false and the
                // tick goes idle.
                if (Math.Abs(panSpeed) < 0.1)
                {
                    panSpeed = 0;
                }

                if (Math.Abs(tiltSpeed) < 0.1)
                {
                    tiltSpeed = 0;
                }

                if (Math.Abs(zoomSpeed) < 0.1)
                {
                    zoomSpeed = 0;
                }
            }

            // Redraws outside the lock and through the 10 ms throttle.
            if (forceRepaint)
            {
                RepaintVideo();
            }
        }

        /// <summary>
        /// Every public change to the control passes through here, so no work runs after Dispose
        /// sets isDisposed.
        /// </summary>
        private void Synchronized(Action action)
        {
            lock (dewarpingTransformLock)
            {
                if (!isDisposed)
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Returns default(T) after disposal; for PtzState that is null, which the getter replaces
        /// with the cached state.
        /// </summary>
        private T Synchronized<T>(Func<T> work)
        {
            lock (dewarpingTransformLock)
            {
                return isDisposed ? default(T) : work();
            }
        }

        /// <summary>
        /// Calls within 10 ms of the last redraw are dropped and not retried later.
        /// </summary>
        private void RepaintVideo()
        {
            var now = DateTime.Now;
            if (now - lastRepaint < minimumRepaintTimeSpan)
            {
                return;
            }
            lastRepaint = now;
            dewarpPtzControl.RedrawFrame();
        }

        #endregion
    }
}
