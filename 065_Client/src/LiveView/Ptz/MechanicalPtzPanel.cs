/*
 * Turns mouse, touch and wheel input over a video surface into PTZ commands for the bound camera
 * through a resolved IPtzCommandService. A tap, or a left click released without dragging, centers
 * the camera on that point when the camera supports move-to-center. A left drag that passes the
 * area-zoom helper's threshold captures the mouse and draws a rectangle. Releasing the button
 * drops the capture, and OnLostMouseCapture then sends a zoom to the marked area. The wheel drives
 * focus, iris or continuous zoom, and every handler returns early when the control is hidden or
 * unloaded.
 */
namespace Client.LiveView.Ptz
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Telvonex.Core.Contracts;
    using Telvonex.DependencyInjection;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.MediaEngine.Streaming.Data;
    using Telvonex.MediaEngine.UI;
    using Client.Common.Cameras.Data;
    using Client.LiveView.Ptz.Private;
    using WindowsClientApi.Video.Ptz;
    using Client.Views.Cameras.Private.Modules.Live;
    using Direction = WindowsClientApi.Video.Ptz.Direction;

    /// <summary>
    /// The panel that will be used for CONTACT_CAMERA and PTZ, mechanical or dewarped emulated.
    /// </summary>
    [TemplatePart(Name = "CrossHair", Type = typeof(CrossHairControl))]
    [TemplatePart(Name = "AreaZoomRectangle", Type = typeof(AreaZoomRectangle))]
    public class MechanicalPtzPanel : Control
    {
        /// <summary>
        /// Defines property <see cref="Camera"/>.
        /// </summary>
        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register("Camera", typeof(CameraModel), typeof(MechanicalPtzPanel));

        /// <summary>
        /// Defines the <see cref="StreamController"/>.
        /// </summary>
        public static readonly DependencyProperty StreamControllerProperty = DependencyProperty.Register(
            "StreamController", typeof(IStreamController), typeof(MechanicalPtzPanel));

        /// <summary>
        /// Magnitude of each continuous zoom request; the wheel direction supplies the sign, giving
        /// +50 or -50.
        /// </summary>
        private const int ZoomSpeed = 50;
        /// <summary>
        /// Passed as the timeout argument when a continuous zoom starts; the stop request passes
        /// none.
        /// </summary>
        private const int ZoomTimeout = 500;
        /// <summary>
        /// Scales the helper's zoom factor before the unsigned cast in the area-zoom request, so a
        /// factor of 2.5 becomes 250 and fractions below one hundredth are truncated.
        /// </summary>
        private const uint VapixZoomFactorLevel = 100;

        /// <summary>
        /// Resolved once per instance, when the control is constructed.
        /// </summary>
        private readonly IPtzCommandService ptzCommandService = ServiceResolver.Resolve<IPtzCommandService>();
        /// <summary>
        /// Holds the drag's start point, end point and viewport size. From them it yields the
        /// threshold test, center, zoom factor, rectangle size and offset that the handlers read.
        /// </summary>
        private readonly AreaZoomHelper mechanicalAreaZoom = new AreaZoomHelper();

        private CrossHairControl crossHairControl;
        private AreaZoomRectangle areaZoomRectangle;
        /// <summary>
        /// True from a qualifying left press until the release; it lets OnMouseMove start a drag
        /// and OnMouseUp tell a click from a stray release.
        /// </summary>
        private bool isMouseButtonPressed;
        /// <summary>
        /// Last continuous zoom speed sent, or 0 after a stop; only the opposite-direction branch
        /// of the wheel handler resets it.
        /// </summary>
        private int currentZoomSpeed;

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static MechanicalPtzPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MechanicalPtzPanel),
                        new FrameworkPropertyMetadata(typeof(MechanicalPtzPanel)));
        }

        /// <summary>
        /// Gets or sets the Camera.
        /// </summary>
        public CameraModel Camera
        {
            get
            {
                return (CameraModel)this.GetValue(CameraProperty);
            }

            set
            {
                this.SetValue(CameraProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the stream controller.
        /// </summary>
        public IStreamController StreamController
        {
            get
            {
                return (IStreamController)this.GetValue(StreamControllerProperty);
            }

            set
            {
                this.SetValue(StreamControllerProperty, value);
            }
        }

        /// <summary>
        /// Both stream-state checks report false when no controller is bound, so a missing stream
        /// does not block input on these tests.
        /// </summary>
        private bool IsStreamingPaused
        {
            get
            {
                if (this.StreamController == null)
                {
                    return false;
                }

                return this.StreamController.GraphState == FilterGraphState.Paused;
            }
        }

        private bool IsStreamingStopped
        {
            get
            {
                if (this.StreamController == null)
                {
                    return false;
                }

                return this.StreamController.GraphState == FilterGraphState.Stopped;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.crossHairControl = this.GetTemplateChild("CrossHair") as CrossHairControl;
            this.areaZoomRectangle = this.GetTemplateChild("AreaZoomRectangle") as AreaZoomRectangle;

            if (this.crossHairControl == null || this.areaZoomRectangle == null)
            {
                // A template that lacks either named part, or supplies it with another type, fails
                // here at once.
                throw Asserter.FailException("Template parts not available");
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            // If this is called when the control is no longer visible or loaded, there is no event we want to handle here.
            if (!this.IsVisible)
            {
                // A capture lost while hidden also ends any drag, so the flag and rectangle are
                // reset without sending a zoom.
                this.isMouseButtonPressed = false;
                this.areaZoomRectangle.Visibility = Visibility.Hidden;
                return;
            }

            if (!this.IsLoaded)
            {
                return;
            }

            // Runs for any capture loss, including the release in OnMouseUp at the end of a drag;
            // a drag that never passed the threshold sends nothing.
            if (this.mechanicalAreaZoom.IsAboveThreshold)
            {
                // The rectangle's center is truncated to whole pixels and mapped from control
                // space into video coordinates.
                var endPoint = VideoSurfaceGeometry.ToVideoCoordinates(
                    this.StreamController,
                    new Point((int)this.mechanicalAreaZoom.CenterPoint.X, (int)this.mechanicalAreaZoom.CenterPoint.Y),
                    this);

                // The control's size is sent along with the request, truncated to unsigned
                // integers.
                this.ptzCommandService.ZoomToArea(
                    this.Camera,
                    endPoint,
                    (uint)(this.mechanicalAreaZoom.ZoomFactor * VapixZoomFactorLevel),
                    (uint)this.ActualWidth,
                    (uint)this.ActualHeight);
            }
        }
        protected override void OnTouchDown(TouchEventArgs e)
        {
            base.OnTouchDown(e);

            var touchPoint = e.GetTouchPoint(this).Position;
            // Touch centering needs move-to-center support, a stream that is neither paused nor
            // stopped, and a point inside the video area; a touch anywhere else is left unhandled.
            if (!this.IsVisible || !this.IsLoaded || this.IsStreamingPaused
                || this.IsStreamingStopped || !this.Camera.Capabilities.HasPtzMoveToCenter
                || !VideoSurfaceGeometry.ContainsPoint(this.StreamController, touchPoint, this))
            {
                return;
            }

            var coordinates = VideoSurfaceGeometry.ToVideoCoordinates(this.StreamController, e.GetTouchPoint(this).Position, this);

            this.ptzCommandService.Center(this.Camera, coordinates, (uint)this.ActualWidth, (uint)this.ActualHeight);
            e.Handled = true;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Only a left press inside the video area of a visible, loaded stream that is neither
            // paused nor stopped starts click or drag tracking.
            if (e.ChangedButton != MouseButton.Left || !this.IsVisible || !this.IsLoaded
                || this.areaZoomRectangle == null || this.IsStreamingPaused || this.IsStreamingStopped
                || !VideoSurfaceGeometry.ContainsPoint(this.StreamController, e.GetPosition(this), this))
            {
                return;
            }

            // Without area-zoom support the start point is not recorded, but the press flag is
            // still set so the release can center the camera.
            if (this.Camera.Capabilities.HasAreaZoom)
            {
                var viewPortSize = new Size(this.ActualWidth, this.ActualHeight);
                this.mechanicalAreaZoom.StartPoint = e.GetPosition(this);
                this.mechanicalAreaZoom.SetViewPortSize(viewPortSize);
            }

            this.isMouseButtonPressed = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if (!this.IsVisible || !this.IsLoaded || this.areaZoomRectangle == null)
            {
                return;
            }

            // Releasing any button other than the left one abandons the current press or drag.
            if (e.ChangedButton != MouseButton.Left)
            {
                this.isMouseButtonPressed = false;
                // The box is collapsed first, so the capture loss below sends no area zoom.
                this.mechanicalAreaZoom.EndPoint = this.mechanicalAreaZoom.StartPoint;
                this.ReleaseMouseCapture();
                this.areaZoomRectangle.Visibility = Visibility.Hidden;
                return;
            }

            // Captured means a drag passed the threshold. Releasing capture here runs
            // OnLostMouseCapture, which sends the area zoom, and the click-to-center path is
            // skipped.
            if (this.IsMouseCaptured)
            {
                this.isMouseButtonPressed = false;
                this.ReleaseMouseCapture();
                this.areaZoomRectangle.Visibility = Visibility.Hidden;
                e.Handled = true;
            }
            else if (this.isMouseButtonPressed && e.ChangedButton == MouseButton.Left && this.Camera.Capabilities.HasPtzMoveToCenter
                && VideoSurfaceGeometry.ContainsPoint(this.StreamController, e.GetPosition(this), this))
            {
                // Reached when the press never became a drag, so it counts as a click; the release
                // point must also lie inside the video area.
                var coordinates = VideoSurfaceGeometry.ToVideoCoordinates(
                    this.StreamController,
                    e.GetPosition(this),
                    this);

                this.ptzCommandService.Center(this.Camera, coordinates, (uint)this.ActualWidth, (uint)this.ActualHeight);
            }

            this.isMouseButtonPressed = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Without a camera or area-zoom capability, no drag is tracked.
            var hasAreaZoom = this.Camera?.Capabilities?.HasAreaZoom ?? false;

            if (!this.IsVisible || !this.IsLoaded || this.areaZoomRectangle == null
                || !hasAreaZoom || this.IsStreamingPaused)
            {
                return;
            }

            // Once the mouse is captured, the end point is clamped to the video area and the
            // rectangle is moved and resized from the helper. The rectangle hides again if the
            // drag shrinks below the threshold.
            if (this.IsMouseCaptured)
            {
                this.mechanicalAreaZoom.EndPoint = VideoSurfaceGeometry.ClampToVideo(
                    this.StreamController, e.GetPosition(this), this);

                this.areaZoomRectangle.RenderTransform = new TranslateTransform(
                    this.mechanicalAreaZoom.TranslateTransformPoint.X,
                    this.mechanicalAreaZoom.TranslateTransformPoint.Y);

                this.areaZoomRectangle.Width = this.mechanicalAreaZoom.AreaSize.Width;
                this.areaZoomRectangle.Height = this.mechanicalAreaZoom.AreaSize.Height;

                this.areaZoomRectangle.Visibility =
                    this.mechanicalAreaZoom.IsAboveThreshold ? Visibility.Visible : Visibility.Hidden;
            }
            else if (this.isMouseButtonPressed)
            {
                // Before capture, a press that moves past the threshold becomes a drag: the
                // rectangle shows, and capturing the mouse keeps moves and the release coming to
                // this control even outside its bounds.
                this.mechanicalAreaZoom.EndPoint = e.GetPosition(this);

                if (this.mechanicalAreaZoom.IsAboveThreshold)
                {
                    this.areaZoomRectangle.Visibility = Visibility.Visible;
                    this.CaptureMouse();
                }
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            // The wheel acts only over the video area of a stream that is not paused.
            if (!this.IsVisible || !this.IsLoaded || this.IsStreamingPaused
                || !VideoSurfaceGeometry.ContainsPoint(this.StreamController, e.GetPosition(this), this))
            {
                return;
            }

            ModifierKeys keyModifier = Keyboard.Modifiers;
            // Matches the exact modifier set, so Control and Shift held together fall through to
            // zoom.
            switch (keyModifier)
            {
                //// If the Control key is pressed we do a focus in either direction.
                case ModifierKeys.Control:
                    this.ptzCommandService.Move(
                        this.Camera,
                        e.Delta > 0 ? Direction.FocusIn : Direction.FocusOut);
                    break;

                //// If the shift key is pressed we do an iris in either direction.
                case ModifierKeys.Shift:
                    this.ptzCommandService.Move(
                        this.Camera,
                        e.Delta > 0 ? Direction.IrisOpen : Direction.IrisClose);
                    break;

                default:
                    // Handles zoom in either direction.
                    int newSpeed = e.Delta > 0 ? MechanicalPtzPanel.ZoomSpeed : -MechanicalPtzPanel.ZoomSpeed;

                    // Example: while zooming in at +50, a negative notch gives -50, so a stop is
                    // sent and the speed becomes 0. The next negative notch then starts zooming
                    // out at -50. A notch in the same direction re-sends the start with a fresh
                    // timeout.
                    if (this.currentZoomSpeed != 0 && this.currentZoomSpeed != newSpeed)
                    {
                        // Camera is currently zooming in one direction, stop it first.
                        this.ptzCommandService.ContinuousZoom(this.Camera, 0);
                        this.currentZoomSpeed = 0;
                    }
                    else
                    {
                        this.ptzCommandService.ContinuousZoom(this.Camera, newSpeed, MechanicalPtzPanel.ZoomTimeout);
                        this.currentZoomSpeed = newSpeed;
                    }

                    break;
            }
        }
    }
}
