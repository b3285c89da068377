/*
 * Turns left-button drags on a video view into continuous pan and tilt commands whose speed grows
 * with the pointer's distance from the control's centre. Pressing captures the mouse; capture
 * start and each captured move turn the offset from CenterPoint into a velocity, and losing
 * capture sends zero to stop the camera. UpdateArrow runs on every enter and move, setting Angle
 * and MousePosition for the template and, while captured, pulling the cursor back onto a circle of
 * radius maximumMovementRadius. That radius comes from the stream's destination rectangle and also
 * sizes the click target.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.MediaEngine.Streaming;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Telvonex.Core.Logging;
using Thickness = System.Windows.Thickness;
using Vector = System.Windows.Vector;
using Client.Common.UI.Controls.Streaming.Private.Helpers;
using Telvonex.MediaEngine.UI;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using WindowsClientApi.Video.Ptz;

namespace Client.Views.Cameras.Private.Modules.Live
{
    /// <summary>
    /// Represents a control which are used for continuous pan tilt movement.
    /// </summary>
    public class ContinuousPtzControl : Control
    {
        /// <summary>
        /// Camera and StreamController are inputs from bindings; Angle is written by UpdateArrow in
        /// degrees for the template to show the pointer direction.
        /// </summary>
        public static readonly DependencyProperty CameraProperty;
        public static readonly DependencyProperty StreamControllerProperty;
        public static readonly DependencyProperty AngleProperty;
        /// <summary>
        /// Left null in design mode, see the constructor; every movement and stop command goes
        /// through it.
        /// </summary>
        private readonly IPtzCommandService ptzCommandService;
        /// <summary>
        /// Upper bound on ClickTargetSize, applied only when the camera can move to centre.
        /// </summary>
        private const double MaximumClickTargetSize = 200d;
        /// <summary>
        /// Full speed on each telvonex; the pointer at maximumMovementRadius from the centre maps to
        /// this speed.
        /// </summary>
        private const double AcsPtzMaxSpeed = 100d;

        /// <summary>
        /// Values written by this control for its template: target size, overlay visibility while
        /// hovering, the centre and the possibly clamped pointer position.
        /// </summary>
        private static readonly DependencyProperty ClickTargetSizeProperty;
        private static readonly DependencyProperty OverlayVisibilityProperty;
        private static readonly DependencyProperty CenterPointProperty;
        private static readonly DependencyProperty MousePositionProperty;
        private static readonly DependencyProperty ControlActualWidthProperty;
        private static readonly DependencyProperty ControlActualHeightProperty;

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static ContinuousPtzControl()
        {
            CameraProperty = DependencyProperty.Register("Camera", typeof(CameraModel), typeof(ContinuousPtzControl));
            StreamControllerProperty = DependencyProperty.Register("StreamController", typeof(IStreamController), typeof(ContinuousPtzControl), new PropertyMetadata(null, StreamControllerChanged));
            AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(ContinuousPtzControl), new PropertyMetadata(0.0));
            ClickTargetSizeProperty = DependencyProperty.Register("ClickTargetSize", typeof(double), typeof(ContinuousPtzControl));
            OverlayVisibilityProperty = DependencyProperty.Register("OverlayVisibility", typeof(Visibility), typeof(ContinuousPtzControl), new PropertyMetadata(Visibility.Hidden));
            CenterPointProperty = DependencyProperty.Register("CenterPoint", typeof(BindablePoint), typeof(ContinuousPtzControl));
            MousePositionProperty = DependencyProperty.Register("MousePosition", typeof(BindablePoint), typeof(ContinuousPtzControl));
            ControlActualWidthProperty = DependencyProperty.Register("ControlActualWidth", typeof(double), typeof(ContinuousPtzControl), new PropertyMetadata(0.0));
            ControlActualHeightProperty = DependencyProperty.Register("ControlActualHeight", typeof(double), typeof(ContinuousPtzControl), new PropertyMetadata(0.0));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ContinuousPtzControl), new FrameworkPropertyMetadata(typeof(ContinuousPtzControl)));
        }

        /// <summary>
        /// Half the smaller side of the video rectangle after the DPI division; -1 means not
        /// computed yet, which is also what GetMaximumMovementRadius returns without a
        /// StreamController.
        /// </summary>
        private double maximumMovementRadius = -1;

        public ContinuousPtzControl()
        {
            // In the designer no service lookup happens, so the service field stays null.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                ptzCommandService = ServiceLocator.Get<IPtzCommandService>();
            }
        }

        public CameraModel Camera
        {
            get => (CameraModel)GetValue(CameraProperty);
            set => SetValue(CameraProperty, value);
        }

        public IStreamController StreamController
        {
            get => (IStreamController)GetValue(StreamControllerProperty);
            set
            {
                SetValue(StreamControllerProperty, value);
            }
        }

        public Visibility OverlayVisibility
        {
            get => (Visibility)GetValue(OverlayVisibilityProperty);
            set => SetValue(OverlayVisibilityProperty, value);
        }

        public BindablePoint CenterPoint
        {
            get => (BindablePoint)GetValue(CenterPointProperty);
            set => SetValue(CenterPointProperty, value);
        }

        public BindablePoint MousePosition
        {
            get => (BindablePoint)GetValue(MousePositionProperty);
            set => SetValue(MousePositionProperty, value);
        }

        public double Angle
        {
            get => (double)GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        public double ClickTargetSize
        {
            get => (double)GetValue(ClickTargetSizeProperty);
            set => SetValue(ClickTargetSizeProperty, value);
        }

        public double ControlActualWidth
        {
            get => (double)GetValue(ControlActualWidthProperty);
            set => SetValue(ControlActualWidthProperty, value);
        }

        public double ControlActualHeight
        {
            get => (double)GetValue(ControlActualHeightProperty);
            set => SetValue(ControlActualHeightProperty, value);
        }

        /// <summary>
        /// The click target is recalculated only once a camera and a computed radius both exist;
        /// otherwise the size set in OnRenderSizeChanged stays.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            UpdateArrow(e.GetPosition(this));

            if (Camera != null && maximumMovementRadius != -1)
            {
                UpdateClickTargetSize();
            }

            OverlayVisibility = Visibility.Visible;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            OverlayVisibility = Visibility.Hidden;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // UpdateArrow must run first: it stores the clamped pointer in MousePosition, so a
            // drag beyond the circle keeps sending the edge speed instead of an oversize one.
            UpdateArrow(e.GetPosition(this));

            if (IsMouseCaptured)
            {
                UpdateContinuousPtz(MousePosition);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Capturing fires OnGotMouseCapture, which sends the first velocity.
            CaptureMouse();

            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Releasing capture fires OnLostMouseCapture, which sends the stop command.
            ReleaseMouseCapture();
            e.Handled = true;
        }

        protected override void OnGotMouseCapture(MouseEventArgs e)
        {
            // Uses the raw press position; a press outside the circle yields a speed above 100,
            // which IsValidPtzVelocity rejects, so nothing is sent until the pointer moves.
            UpdateContinuousPtz(e.GetPosition(this));
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // Zero pan and zero tilt stop the drag's movement; this runs on any loss of capture,
            // not only on button release.
            ptzCommandService.ContinuousPanAndTilt(Camera, 0, 0);

            e.Handled = true;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Scaling could change maximumMovementRadius, this is handled separately.
            if (Camera == null || maximumMovementRadius == -1)
            {
                // Before a radius is known the target is the smaller side of the new size, e.g.
                // 640x360 gives 360.
                double clickTargetSize = Math.Min(sizeInfo.NewSize.Width, sizeInfo.NewSize.Height);
                ClickTargetSize = clickTargetSize;
            }

            else
            {
                UpdateClickTargetSize();
            }

            // The arrow and velocity math measure from this midpoint, e.g. (320, 180) for 640x360.
            CenterPoint = new Point(sizeInfo.NewSize.Width / 2, sizeInfo.NewSize.Height / 2);
        }

        private void UpdateClickTargetSize()
        {
            if (Camera == null)
            {
                Log.Error("Camera not initialized");
                return;
            }

            if (maximumMovementRadius <= -1)
            {
                Log.Error("Maximum movement radius not initialized");
                return;
            }

            // With move-to-centre support the target is two thirds of the diameter capped at 200,
            // otherwise the full diameter: radius 540 gives min(360, 200) = 200 or 1080; radius
            // 150 gives 100 or 300.
            ClickTargetSize = Camera.Capabilities.HasPtzMoveToCenter ? Math.Min((maximumMovementRadius * 2d) / 3, MaximumClickTargetSize) : maximumMovementRadius * 2;
        }
        
        private void UpdateArrow(Point mousePosition)
        {
            // After conversion the angle lies between -180 and 180 degrees; a pointer 50 below
            // centre, vector (0, 50), gives 90.
            var arrowVector = new Vector(mousePosition.X - CenterPoint.X, mousePosition.Y - CenterPoint.Y);
            // Screen Y grows downward, so the angle is clockwise from the positive X telvonex.
            double angle = Math.Atan2(arrowVector.Y, arrowVector.X);

            // Convert from radians to degrees by multiplying with 180 and divide by pi
            Angle = angle * 180 / Math.PI;

            // The angle updates even before loading, but the radius and MousePosition need a
            // loaded control with a stream.
            if (!IsLoaded || StreamController == null)
            {
                return;
            }

            maximumMovementRadius = GetMaximumMovementRadius();

            // Only while dragging is the pointer held inside the circle: with radius 100 and
            // vector (300, 400) of length 500, it is normalized to (0.6, 0.8), scaled to (60, 80),
            // stored as MousePosition and the cursor moved there.
            if (arrowVector.LengthSquared > maximumMovementRadius * maximumMovementRadius && IsMouseCaptured)
            {
                arrowVector.Normalize();
                arrowVector = Vector.Multiply(arrowVector, maximumMovementRadius);

                MousePosition = Vector.Add(arrowVector, CenterPoint);

                // The screen point is passed to SetCursorPos with its fractions truncated by the
                // int casts.
                var absolutePoint = PointToScreen(new Point(MousePosition.X, MousePosition.Y));

                NativeMethods.SetCursorPos((int)absolutePoint.X, (int)absolutePoint.Y);
            }
            else
            {
                MousePosition = mousePosition;
            }
        }

        private double GetMaximumMovementRadius()
        {
            if (StreamController == null)
            {
                return -1;
            }

            // E.g. a 1920x1080 rectangle with both GetDpi values equal to 1 gives min(1920, 1080)
            // / 2 = 540.
            var rect = StreamController.DestinationRectangle;

            var dpi = this.GetDpi();
            return Math.Min(rect.Width / dpi.Width, rect.Height / dpi.Height) / 2;
        }

        private void UpdateContinuousPtz(Point mousePosition)
        {
            // Y is negated so that a pointer above centre gives a positive tilt value.
            var movementVector = new Vector(mousePosition.X - CenterPoint.X, -1 * (mousePosition.Y - CenterPoint.Y));
            // The radius maps to speed 100: radius 200 and a pointer 100 right and 50 above centre
            // give (50, 25); the int casts below truncate toward zero, so 49.9 is sent as 49.
            var ptzVelocity = new Vector(AcsPtzMaxSpeed * movementVector.X / maximumMovementRadius, AcsPtzMaxSpeed * movementVector.Y / maximumMovementRadius);

            if (IsValidPtzVelocity(ptzVelocity))
            {
                ptzCommandService.ContinuousPanAndTilt(Camera, (int)ptzVelocity.X, (int)ptzVelocity.Y);
            }
        }

        private static void StreamControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ContinuousPtzControl)d).OnStreamControllerChanged();
        }

        private void OnStreamControllerChanged()
        {
            // A new stream can change the video rectangle, so radius and click target are
            // recomputed; without a stream the radius becomes -1 and UpdateClickTargetSize logs an
            // error and leaves the target as it was.
            maximumMovementRadius = GetMaximumMovementRadius();
            UpdateClickTargetSize();
        }

        private static bool IsValidPtzVelocity(Vector ptzVelocity)
        {
            // Rejects any component beyond ±100, then any vector longer than 100; the margin above
            // 10000 admits a length of 100 whose square rounds slightly over. E.g. (80, 70) passes
            // the first test but 6400 + 4900 = 11300, so nothing is sent for that move.
            if (Math.Abs(ptzVelocity.X) > AcsPtzMaxSpeed || Math.Abs(ptzVelocity.Y) > AcsPtzMaxSpeed)
            {
                return false;
            }

            return ptzVelocity.X * ptzVelocity.X + ptzVelocity.Y * ptzVelocity.Y < 10000.0001;
        }
    }
}
