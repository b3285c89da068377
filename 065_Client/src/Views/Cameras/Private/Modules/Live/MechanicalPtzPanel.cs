/*
 * Handles mouse, touch and wheel input on a live video for a mechanical PTZ camera. A left click
 * inside the video centres the camera on that point, while a left drag past the helper's threshold
 * captures the mouse, shows the AreaZoomRectangle and, when capture is lost, sends a zoom-to-area
 * command for the dragged box. The helper gets its start point on press and its end point on move,
 * and its centre and zoom factor are read on capture loss, so these handlers depend on that order.
 * The wheel zooms continuously, or with Ctrl or Shift steps zoom or focus.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.UI;
using Client.Common.Cameras.Data;
using WindowsClientApi.Video.Ptz;

namespace Client.Views.Cameras.Private.Modules.Live
{
    /// <summary>
    /// Both named parts are required; OnApplyTemplate throws when either is missing or of another
    /// type.
    /// </summary>
    [TemplatePart(Name = "CrossHair", Type = typeof(CrossHairControl))]
    [TemplatePart(Name = "AreaZoomRectangle", Type = typeof(AreaZoomRectangle))]
    public class MechanicalPtzPanel : Control
    {
        public static readonly DependencyProperty CameraProperty;
        public static readonly DependencyProperty StreamControllerProperty;
        private readonly IPtzCommandService ptzCommandService = ServiceResolver.Resolve<IPtzCommandService>();
        /// <summary>
        /// Magnitude of the wheel zoom speed; the sign picks the direction.
        /// </summary>
        private const int ZoomSpeed = 50;
        private const int ZoomTimeout = 500;
        /// <summary>
        /// Zoom factors are sent to the service scaled by this value (ZoomToArea).
        /// </summary>
        private const uint VapixZoomFactorLevel = 100;
        private CrossHairControl crossHairControl;
        private AreaZoomRectangle areaZoomRectangle;
        /// <summary>
        /// Shared drag state: start point and viewport from OnMouseDown, end point from
        /// OnMouseMove, read in OnLostMouseCapture.
        /// </summary>
        private readonly AreaZoomHelper mechanicalAreaZoom = new AreaZoomHelper();
        /// <summary>
        /// Set by a left press inside the video and cleared on release; lets OnMouseMove start a
        /// drag and OnMouseUp tell a click from a drag.
        /// </summary>
        private bool isMouseButtonPressed;
        /// <summary>
        /// Last wheel zoom speed sent: +50, -50, or 0 after a reversal stop.
        /// </summary>
        private int currentZoomSpeed;

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static MechanicalPtzPanel()
        {
            CameraProperty = DependencyProperty.Register("Camera", typeof(CameraModel), typeof(MechanicalPtzPanel));
            StreamControllerProperty = DependencyProperty.Register("StreamController", typeof(IStreamController), typeof(MechanicalPtzPanel));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MechanicalPtzPanel), new FrameworkPropertyMetadata(typeof(MechanicalPtzPanel)));
        }

        public CameraModel Camera
        {
            get => (CameraModel)GetValue(CameraProperty);
            set => SetValue(CameraProperty, value);
        }

        public IStreamController StreamController
        {
            get => (IStreamController)GetValue(StreamControllerProperty);
            set => SetValue(StreamControllerProperty, value);
        }

        /// <summary>
        /// With no StreamController both are false, so the guards below do not block input for that
        /// reason.
        /// </summary>
        private bool IsStreamingPaused => StreamController?.GraphState == Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Paused;
        private bool IsStreamingStopped => StreamController?.GraphState == Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Stopped;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            crossHairControl = GetTemplateChild("CrossHair") as CrossHairControl;
            areaZoomRectangle = GetTemplateChild("AreaZoomRectangle") as AreaZoomRectangle;

            if (crossHairControl == null || areaZoomRectangle == null)
            {
                throw Asserter.FailException("Template parts not available");
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            // A hidden panel cancels the drag without sending a zoom.
            if (!IsVisible)
            {
                isMouseButtonPressed = false;
                areaZoomRectangle.Visibility = Visibility.Hidden;
                return;
            }

            if (!IsLoaded)
            {
                return;
            }

            // The threshold is the drag's half diagonal above 20. E.g. viewport 800x450 (aspect
            // about 1.78) and box 200x100 (aspect 2, not below 1.78) give factor 800 / 200 = 4,
            // sent as 400; a 100x100 box gives 450 / 100 = 4.5, sent as 450.
            if (mechanicalAreaZoom.IsAboveThreshold)
            {
                Point point = VideoSurfaceGeometry.ToVideoCoordinates(StreamController, new Point((int)mechanicalAreaZoom.CenterPoint.X, (int)mechanicalAreaZoom.CenterPoint.Y), this);
                ptzCommandService.ZoomToArea(Camera, point, (uint)(mechanicalAreaZoom.ZoomFactor * VapixZoomFactorLevel), (uint)ActualWidth, (uint)ActualHeight);
            }
        }

        protected override void OnTouchDown(TouchEventArgs e)
        {
            base.OnTouchDown(e);
            Point touchPoint = e.GetTouchPoint(this).Position;

            // Touch centres the camera only for a camera with move-to-centre and a point inside
            // the video of a running stream.
            if (!IsVisible
                || !IsLoaded
                || IsStreamingPaused
                || IsStreamingStopped
                || !Camera.Capabilities.HasPtzMoveToCenter
                || !VideoSurfaceGeometry.ContainsPoint(StreamController, touchPoint, this))
            {
                return;
            }

            Point point = VideoSurfaceGeometry.ToVideoCoordinates(StreamController, e.GetTouchPoint(this).Position, this);
            ptzCommandService.Center(Camera, point, (uint)ActualWidth, (uint)ActualHeight);
            e.Handled = true;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Only left presses inside the video of a stream that is neither paused nor stopped
            // count.
            if (e.ChangedButton != MouseButton.Left || !IsVisible || !IsLoaded || areaZoomRectangle == null || IsStreamingPaused || IsStreamingStopped ||
                !VideoSurfaceGeometry.ContainsPoint(StreamController, e.GetPosition(this), this))
            {
                return;
            }

            // The start point and viewport are stored only for area-zoom cameras; the press still
            // counts for click-to-centre.
            if (Camera.Capabilities.HasAreaZoom)
            {
                var viewPortSize = new Size(ActualWidth, ActualHeight);
                mechanicalAreaZoom.StartPoint = e.GetPosition(this);
                mechanicalAreaZoom.SetViewPortSize(viewPortSize);
            }

            isMouseButtonPressed = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if (!IsVisible || !IsLoaded || areaZoomRectangle == null)
            {
                return;
            }

            // Any other button cancels a pending click or drag and hides the box.
            if (e.ChangedButton != MouseButton.Left)
            {
                isMouseButtonPressed = false;
                // The box is collapsed first, so the capture loss below sends no area zoom.
                mechanicalAreaZoom.EndPoint = mechanicalAreaZoom.StartPoint;
                ReleaseMouseCapture();
                areaZoomRectangle.Visibility = Visibility.Hidden;
                return;
            }

            // Ending a drag releases capture, which runs OnLostMouseCapture and sends the area
            // zoom.
            if (IsMouseCaptured)
            {
                isMouseButtonPressed = false;
                ReleaseMouseCapture();
                areaZoomRectangle.Visibility = Visibility.Hidden;
                e.Handled = true;
            }
            else if (isMouseButtonPressed && e.ChangedButton == MouseButton.Left && Camera.Capabilities.HasPtzMoveToCenter && VideoSurfaceGeometry.ContainsPoint(StreamController, e.GetPosition(this), this))
            {
                // A left release with no drag counts as a click: the point is converted to video
                // coordinates and the camera centred on it.
                Point point = VideoSurfaceGeometry.ToVideoCoordinates(StreamController, e.GetPosition(this), this);
                ptzCommandService.Center(Camera, point, (uint)ActualWidth, (uint)ActualHeight);
            }

            // Cleared on every path past the first guard, so the next press starts fresh.
            isMouseButtonPressed = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Moves matter only for area-zoom cameras; Camera may be null at this point, hence the
            // null-conditional checks.
            if (!IsVisible || !IsLoaded || areaZoomRectangle == null || !(Camera?.Capabilities?.HasAreaZoom ?? false) || IsStreamingPaused)
            {
                return;
            }

            if (IsMouseCaptured)
            {
                // During a drag the end point is clamped to the video, the box is offset by the
                // drag centre minus half the viewport and sized to the drag, and it stays hidden
                // until the radius exceeds 20.
                mechanicalAreaZoom.EndPoint = VideoSurfaceGeometry.ClampToVideo(StreamController, e.GetPosition(this), this);
                areaZoomRectangle.RenderTransform = new TranslateTransform(mechanicalAreaZoom.TranslateTransformPoint.X, mechanicalAreaZoom.TranslateTransformPoint.Y);
                areaZoomRectangle.Width = mechanicalAreaZoom.AreaSize.Width;
                areaZoomRectangle.Height = mechanicalAreaZoom.AreaSize.Height;
                areaZoomRectangle.Visibility = mechanicalAreaZoom.IsAboveThreshold ? Visibility.Visible : Visibility.Hidden;
            }
            else if (isMouseButtonPressed)
            {
                // Before capture the raw position decides whether a drag starts: from (0, 0), an
                // end point (30, 30) gives radius about 21.2 and starts capture; (20, 20) gives
                // about 14.1 and does not.
                mechanicalAreaZoom.EndPoint = e.GetPosition(this);

                if (mechanicalAreaZoom.IsAboveThreshold)
                {
                    areaZoomRectangle.Visibility = Visibility.Visible;
                    CaptureMouse();
                }
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!IsVisible || !IsLoaded || IsStreamingPaused || !VideoSurfaceGeometry.ContainsPoint(StreamController, e.GetPosition(this), this))
            {
                return;
            }

            // Needs an exact match: Ctrl+Shift matches neither case and falls through to
            // continuous zoom.
            ModifierKeys key = Keyboard.Modifiers;
            switch (key)
            {
                case ModifierKeys.Control:
                    ptzCommandService.Move(Camera, e.Delta > 0 ? Direction.ZoomIn : Direction.ZoomOut);
                    return;
                case ModifierKeys.Shift:
                    ptzCommandService.Move(Camera, e.Delta > 0 ? Direction.FocusFar : Direction.FocusNear);
                    return;
            }

            int zoomSpeed = e.Delta > 0 ? ZoomSpeed : -ZoomSpeed;

            // When the mouse wheel is scrolled back and forth very quickly it can become jittery so we set the zoom speed back to 0 and return to prevent this.
            if (currentZoomSpeed != 0 && currentZoomSpeed != zoomSpeed)
            {
                // E.g. zooming in at +50, a wheel-down gives -50, so zoom stops and the speed
                // resets to 0; the next wheel-down then starts -50.
                ptzCommandService.ContinuousZoom(Camera, 0);
                currentZoomSpeed = 0;
                return;
            }

            // Camera status is based on ptz command so for mouse wheel better use time out value.
            ptzCommandService.ContinuousZoom(Camera, zoomSpeed, ZoomTimeout);
            currentZoomSpeed = zoomSpeed;
        }
    }
}
