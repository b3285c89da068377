/*
 * Drives software dewarping of a video view through a dewarping service, animating pan, tilt,
 * field of view and an effect level with WPF dependency properties. When IsVideoOpened turns true,
 * it gets a transform from GetDewarpingTransformFunc and initializes the service with it. It also
 * sets the lens profile, tilt orientation and output frame rate, and on a reopen it restores the
 * saved PTZ position. Zooming in on an undewarped view sets PTZPosition and then animates the
 * effect level from 0 to 1. Zooming out near 1x animates it back to 0, which disables dewarp and
 * clears DewarpData. Pan, tilt and zoom changes animate PTZPosition, whose change callback pushes
 * each value into the service, and completion handlers rebuild DewarpData.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using Telvonex.Core.Logging;
using Telvonex.Dewarp.Private;
using Telvonex.UI;

using ValleRa;
namespace Telvonex.Dewarp
{
    public class DMODewarpBehavior : DewarpBehavior
    {
        public static readonly DependencyProperty DewarpDataProperty = DependencyProperty.Register("DewarpData", typeof (DewarpData), typeof (DMODewarpBehavior));

        public static readonly DependencyProperty GetDewarpingTransformFuncProperty =
            DependencyProperty.Register("GetDewarpingTransformFunc", typeof (Func<IDewarpingTransform>), typeof (DMODewarpBehavior));

        public static readonly DependencyProperty IsVideoOpenedProperty = DependencyProperty.Register("IsVideoOpened", typeof (bool), typeof (DMODewarpBehavior),
            new PropertyMetadata(IsVideoOpenedPropertyChanged));

        /// <summary>
        /// GetFrameRate uses this as the ceiling when it doubles the service's output frame rate.
        /// </summary>
        private const double MaxOutputFramRate = 30.0; // limit the max number of frames getting into the dewarp algo.
        private static readonly Duration PTZAnimationDuration = new Duration(TimeSpan.FromMilliseconds(180));
        private static readonly Duration EffectAnimationDuration = new Duration(TimeSpan.FromMilliseconds(500));
        private const double HundredEightyDegrees = 180.0;
        private const double MaxEffectLevel = 1.0;
        private const double MinEffectLevel = 0.0;
        private const double AnimationAccelerationRatio = 0.1;
        private const double AnimationDecelerationRatio = 0.9;
        private const double Tolerance = 0.01;

        /// <summary>
        /// Each behavior owns its own service instance, and every dewarp state query and PTZ change
        /// goes through it.
        /// </summary>
        private readonly IDewarpingService dewarpingService = new DewarpingService();

        /// <summary>
        /// Set true when an on or off effect animation starts and cleared only by its completion
        /// handler; while true, IsDewarpNavigationAllowed is false, so pan, tilt and zoom are
        /// blocked.
        /// </summary>
        private bool isAnimatingEffectLevel;
        /// <summary>
        /// Stays false until the first successful stream open; after that, a reopen keeps the
        /// service's previous enabled state and restores PTZPosition.
        /// </summary>
        private bool hasOpened;
        /// <summary>
        /// Both clocks are kept so the completion handlers can ignore Completed events raised by
        /// clocks that are not this behavior's current one.
        /// </summary>
        private AnimationClock effectLevelClock;
        private AnimationClock ptzClock;

        /// <summary>
        /// X holds pan, Y holds tilt and Z holds field of view; every change, whether animated or
        /// set directly, is forwarded to the service.
        /// </summary>
        private static readonly DependencyProperty PTZPositionProperty
            = DependencyProperty.Register("PTZPosition", typeof (Vector3D), typeof (DMODewarpBehavior),
                new PropertyMetadata(PTZPositionPropertyChanged));

        /// <summary>
        /// Animated between MinEffectLevel and MaxEffectLevel, and each intermediate value is
        /// forwarded to the service.
        /// </summary>
        private static readonly DependencyProperty EffectLevelProperty
            = DependencyProperty.Register("EffectLevel", typeof (double), typeof (DMODewarpBehavior),
                new PropertyMetadata(EffectLevelPropertyChanged));

        /// <summary>
        /// These animations are static and shared by every instance, so every live behavior
        /// attaches a handler to the same Completed events.
        /// </summary>
        private static readonly DoubleAnimation DewarpOnAnimation = new DoubleAnimation(MinEffectLevel, MaxEffectLevel, EffectAnimationDuration)
            {AccelerationRatio = AnimationAccelerationRatio, DecelerationRatio = AnimationDecelerationRatio};

        private static readonly DoubleAnimation DewarpOffAnimation = new DoubleAnimation(MaxEffectLevel, MinEffectLevel, EffectAnimationDuration)
            {AccelerationRatio = AnimationAccelerationRatio, DecelerationRatio = AnimationDecelerationRatio};

        /// <summary>
        /// From and To are overwritten by ConfigurePTZAnimation just before each CreateClock, so
        /// each clock is built from the latest target.
        /// </summary>
        private static readonly Vector3DAnimation PTZAnimation = new Vector3DAnimation { AccelerationRatio = AnimationAccelerationRatio, DecelerationRatio = AnimationDecelerationRatio, Duration = PTZAnimationDuration, EasingFunction = new SineEase() };

        public DewarpData DewarpData
        {
            get { return (DewarpData) GetValue(DewarpDataProperty); }
            set { SetValue(DewarpDataProperty, value); }
        }


        public Func<IDewarpingTransform> GetDewarpingTransformFunc
        {
            get { return (Func<IDewarpingTransform>) GetValue(GetDewarpingTransformFuncProperty); }
            set { SetValue(GetDewarpingTransformFuncProperty, value); }
        }

        public bool IsVideoOpened
        {
            get { return (bool) GetValue(IsVideoOpenedProperty); }
            set { SetValue(IsVideoOpenedProperty, value); }
        }

        protected override bool IsDewarpEnabled
        {
            get { return dewarpingService.IsDewarpEnabled; }
        }

        protected override double CurrentFieldOfView
        {
            get { return dewarpingService.FieldOfView; }
        }

        protected override bool CanPanTilt
        {
            get { return base.CanPanTilt && IsDewarpNavigationAllowed; }
        }

        protected override bool CanZoom
        {
            get { return base.CanZoom && IsDewarpNavigationAllowed; }
        }

        protected override double ManipulationDeltaTranslationFactor // Ignore the device configured value because UX for video dewarping is not the same as device dewarping.
        {
            get { return 3.5; }
        }

        protected override double ManipulationDeltaScaleFactor
        {
            get { return 1.3; }
        }

        /// <summary>
        /// Navigation needs a nonzero layout size and an initialized service, and it must not run
        /// during an on or off transition.
        /// </summary>
        private bool IsDewarpNavigationAllowed
        {
            get { return Width != 0 && Height != 0 && dewarpingService.IsInitialized && !isAnimatingEffectLevel; }
        }

        private Vector3D PTZPosition
        {
            get { return (Vector3D) GetValue(PTZPositionProperty); }
            set { SetValue(PTZPositionProperty, value); }
        }

        /// <summary>
        /// The handlers attach to static animations, so Uninitialize must detach them, or the
        /// shared animations keep this instance referenced.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            DewarpOnAnimation.Completed += OnEffectLevelAnimationCompleted;
            DewarpOffAnimation.Completed += OnEffectLevelAnimationCompleted;
            PTZAnimation.Completed += OnPTZAnimationCompleted;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            DewarpOnAnimation.Completed -= OnEffectLevelAnimationCompleted;
            DewarpOffAnimation.Completed -= OnEffectLevelAnimationCompleted;
            PTZAnimation.Completed -= OnPTZAnimationCompleted;
        }

        /// <summary>
        /// Only pan and tilt change here; the current field of view is passed through, so centering
        /// never changes the zoom.
        /// </summary>
        protected override void Center(Point pointToCenterOn, bool isTouchPanEvent = false)
        {
            var currentAngles = new PanTilt(dewarpingService.Pan, dewarpingService.Tilt);
            var tiltFieldOfView = TiltFieldOfView(CurrentZoomFactor);

            var centeredAngles = DewarpPtzCalculator.CalculateCenterAngles(pointToCenterOn, currentAngles, Width, Height, tiltFieldOfView, TiltOrientation, isTouchPanEvent);

            StartPTZAnimation(centeredAngles.Pan, centeredAngles.Tilt, dewarpingService.FieldOfView);
        }
        
        /// <summary>
        /// A zoom on an undewarped view starts dewarp at zoom factor 1, while on a dewarped view it
        /// scales the current factor, clamped to 1 through 12. For example, a factor of 4 with a
        /// scale of 1.5 gives 6, and 10 with 1.5 gives 12.
        /// </summary>
        protected override void Zoom(Point mousePosition, double scaleZoomFactor)
       {
            PanTilt newAngles;
            double newZoomFactor;

            var isZoomOut = scaleZoomFactor <= 1;
            if (!IsDewarpEnabled)
            {
                // Zooming out of a plain overview has nothing to undo, so it is ignored.
                if (isZoomOut) return;

                var point = AdjustInitialHeightPosition(mousePosition);
                newZoomFactor = 1; // We have a fresh Video that has not been zoomed before.
                newAngles = DewarpPtzCalculator.CalculatePanTiltFromOverviewCoordinates(point, Width, Height, TiltOrientation);
            }
            else
            {
                if (CurrentZoomFactor <= 1.01 && isZoomOut) // Allow for some expected error margin.
                {
                    StartDewarpOffAnimation();
                    return;
                }

                // A zoom out that is not already near 1x is clamped at 1 instead of turning dewarp
                // off; only the next zoom out triggers the off animation.
                newZoomFactor = Math.Min(Math.Max(1, scaleZoomFactor * CurrentZoomFactor), 12);

                var currentPanTilt = new PanTilt(dewarpingService.Pan, dewarpingService.Tilt);
                var currentFOV = dewarpingService.FieldOfView;

                var result = DewarpPtzCalculator.CalculateZoomAngles(mousePosition, currentPanTilt, Width, Height, currentFOV, TiltOrientation);
                newAngles = result.PanTilt;
                // The calculator can adjust the mouse point, and that adjusted point is used in
                // the center calculation below.
                mousePosition = result.MousePoint;
            }

            var newFOV = TiltFieldOfView(newZoomFactor);
            var newCenteredPanTiltAngles = DewarpPtzCalculator.CalculateExpectedCenter(newAngles, mousePosition, Width, Height, newFOV, TiltOrientation);
            // With dewarp still off, the position is set directly rather than animated, so the
            // service is placed before the effect level starts rising.
            if (!IsDewarpEnabled)
            {
                PTZPosition = new Vector3D(newCenteredPanTiltAngles.Pan, newCenteredPanTiltAngles.Tilt, newFOV); // Set the PTZ Position before turning dewarp on.
                StartDewarpOnAnimation();
            }
            else
                StartPTZAnimation(newCenteredPanTiltAngles.Pan, newCenteredPanTiltAngles.Tilt, newFOV);
        }

        protected override void ResetZoom()
        {
            if (dewarpingService != null)
                dewarpingService.ResetZoom();
        }

        /// <summary>
        /// Runs on every transition of IsVideoOpened to true, both first opens and reopens.
        /// </summary>
        private void OnVideoStreamOpened()
        {
            if (!IsDewarpSupported) return;

            // A missing func or a null transform sets IsDewarpSupported to false, so every later
            // open returns at the first check.
            var dewarpingTransform = GetDewarpingTransformFunc == null ? null : GetDewarpingTransformFunc();
            if (dewarpingTransform == null)
            {
                IsDewarpSupported = false;
                Log.Warn("Failed to retrieve dewarping transform.");
                return;
            }

            // Read before Initialize, so the previous stream's state decides; on the first open
            // this is always false.
            var dewarpShouldBeEnabled = hasOpened && dewarpingService.IsDewarpEnabled;
            dewarpingService.Initialize(dewarpingTransform);

            dewarpingService.SetLensProfile(LensProfile, NativeImageHeight);
            dewarpingService.SetTiltOrientation(TiltOrientation);
             
            dewarpingService.IsDewarpEnabled = dewarpShouldBeEnabled; // Set this before calling SetPTZPosition() so that internal states are properly set.
            var outputFrameRate = dewarpingService.OutputFrameRate;


            // Only positive rates are adjusted, which keeps GetFrameRate away from zero, where
            // doubling would never reach the ceiling.
            if (outputFrameRate > 0)
                dewarpingService.OutputFrameRate = GetFrameRate(outputFrameRate, MaxOutputFramRate);

            if (hasOpened)
                dewarpingService.SetPTZPosition(PTZPosition.X, PTZPosition.Y, PTZPosition.Z); // Restore the saved PTZ Position
            else
                hasOpened = true;
        }

        /// <summary>
        /// Doubles the rate while the doubled value stays below the maximum, and never lowers a
        /// rate. For example, 7 becomes 14 and then 28, since 56 is not below 30; 15 stays 15
        /// because 30 is not below 30; and 40 stays 40. The input must be positive, or the
        /// recursion never ends.
        /// </summary>
        private static double GetFrameRate(double inputFrameRate, double maxFrameRate)
        {
            var nextFrameRate = 2*inputFrameRate;

            if (nextFrameRate < maxFrameRate)
                return GetFrameRate(nextFrameRate, maxFrameRate); // try to double the current rate

            return inputFrameRate;
        }

        private static void IsVideoOpenedPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var isVideoOpened = (bool) e.NewValue;

            var behavior = ((DMODewarpBehavior) d);

            // A change to false is ignored, so closing a stream leaves the service and the saved
            // PTZPosition untouched.
            if (isVideoOpened)
            {
                behavior.OnVideoStreamOpened();
            }
        }

        /// <summary>
        /// This callback also fires on every PTZ animation tick, which is how the animation
        /// actually moves the view.
        /// </summary>
        private static void PTZPositionPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var behavior = ((DMODewarpBehavior) d);
            var newValue = (Vector3D) e.NewValue;

            behavior.dewarpingService.SetPTZPosition(newValue.X, newValue.Y, newValue.Z);
        }

        private static void EffectLevelPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var behavior = ((DMODewarpBehavior)d);
            var newValue = (double)e.NewValue;

            behavior.dewarpingService.SetEffectLevel(newValue);
        }

        /// <summary>
        /// The service is enabled before the clock starts, so frames are dewarped while the effect
        /// level rises from 0.
        /// </summary>
        private void StartDewarpOnAnimation()
        {
            isAnimatingEffectLevel = true;
            dewarpingService.IsDewarpEnabled = true; // Start dewarp immediately, so we can get a video frame with dewarp on.
            effectLevelClock = DewarpOnAnimation.CreateClock();
            ApplyAnimationClock(EffectLevelProperty, effectLevelClock);
        }

        /// <summary>
        /// Removing the PTZ animation and clearing ptzClock makes any pending PTZ completion fail
        /// its sender check, so it cannot rebuild DewarpData while dewarp is turning off.
        /// </summary>
        private void StartDewarpOffAnimation()
        {
            isAnimatingEffectLevel = true;
            BeginAnimation(PTZPositionProperty, null);
            ptzClock = null;
            effectLevelClock = DewarpOffAnimation.CreateClock();
            ApplyAnimationClock(EffectLevelProperty, effectLevelClock);
        }

        /// <summary>
        /// A new clock replaces any running PTZ animation, and the replaced clock's completion is
        /// then ignored because it no longer matches ptzClock.
        /// </summary>
        private void StartPTZAnimation(double pan, double tilt, double fieldOfView)
        {
            ConfigurePTZAnimation(new Vector3D(pan, tilt, fieldOfView));
            ptzClock = PTZAnimation.CreateClock();
            ApplyAnimationClock(PTZPositionProperty, ptzClock);
        }
        
        /// <summary>
        /// Because the animations are shared, this checks that the completing clock is this
        /// instance's current one. The exact comparisons work because the animations end exactly at
        /// the constants 0.0 and 1.0.
        /// </summary>
        private void OnEffectLevelAnimationCompleted(object sender, EventArgs e)
        {
            if (sender == null || sender != effectLevelClock) return;
            isAnimatingEffectLevel = false;
            var animatedEffectLevel = (double) GetValue(EffectLevelProperty);

            if (animatedEffectLevel.Equals(MinEffectLevel))
            {
                dewarpingService.IsDewarpEnabled = false;
                DewarpData = null;
            }

            if (animatedEffectLevel.Equals(MaxEffectLevel))
            {
                CreateDewarpData();
            }
        }

        private void OnPTZAnimationCompleted(object sender, EventArgs e)
        {
            if (sender == null || sender != ptzClock) return;
            CreateDewarpData();
        }

        /// <summary>
        /// Built from the service's current angles, so it reflects the position the service holds
        /// when the animation finishes.
        /// </summary>
        private void CreateDewarpData()
        {
            DewarpData = new DewarpData(new Size(Width, Height), dewarpingService.Pan, dewarpingService.Tilt, dewarpingService.FieldOfView, TiltOrientation, NativeImageHeight, LensProfile);
        }

        /// <summary>
        /// Keeps the pan sweep on the short way around. For example, with a current pan of 170 and
        /// a target of -170, the difference of 340 exceeds 180, so the target becomes 190 and the
        /// sweep covers 20 degrees instead of 340.
        /// </summary>
        private void ConfigurePTZAnimation(Vector3D newPTZData)
        {
            var newPan = newPTZData.X;
            var currentPan = dewarpingService.Pan;

            if (Math.Abs(newPan - currentPan) > HundredEightyDegrees)
            {
                newPTZData.X = GetNewPanEndPoint(newPan);
            }

            var currentPtzValue = new Vector3D(currentPan, dewarpingService.Tilt, dewarpingService.FieldOfView);
            PTZAnimation.From = currentPtzValue;
            PTZAnimation.To = newPTZData;
        }

        /// <summary>
        /// A positive target moves down by 360 and any other target moves up by 360, which lands it
        /// on the near side of the current pan.
        /// </summary>
        private static double GetNewPanEndPoint(double newPan)
        {
            return (newPan > 0) ? newPan - HundredEightyDegrees*2 : newPan + HundredEightyDegrees*2;
        }
    }
}
