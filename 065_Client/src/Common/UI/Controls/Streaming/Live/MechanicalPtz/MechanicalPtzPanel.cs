using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.UI;
using Client.Common.Cameras.Data;
using WindowsClientApi.VideoSourceHandling.Ptz;
using WindowsClientApi.Video.Ptz;
using Client.Views.Cameras.Private.Modules.Live;
using CanBeNullAttribute = JetBrains.Annotations.CanBeNullAttribute;

namespace Client.Common.UI.Controls.Streaming.Live.MechanicalPtz
{
    /// <summary>
    /// Mechanical PTZ control shown on top of a video stream.
    /// Clicking or tapping centers the camera on the selected point, dragging zooms into the selected area
    /// and the mouse wheel zooms, or adjusts focus or iris when Shift or Ctrl is held.
    /// </summary>
    [TemplatePart(Name = "CrossHair", Type = typeof(CrossHairControl))]
    [TemplatePart(Name = "AreaZoomRectangle", Type = typeof(AreaZoomRectangle))]
    public class MechanicalPtzPanel : Control
    {
        /// <summary>Identifies the <see cref="Camera"/> dependency property.</summary>
        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register(nameof(Camera), typeof(CameraModel), typeof(MechanicalPtzPanel));

        /// <summary>Identifies the <see cref="StreamController"/> dependency property.</summary>
        public static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register(nameof(StreamController), typeof(IStreamController), typeof(MechanicalPtzPanel));

        /// <summary>
        /// Sent for every wheel notch. The wheel delta only sets the sign, so fast and slow
        /// scrolling zoom at the same speed.
        /// </summary>
        private const int ZoomSpeed = 50;
        private const int ZoomTimeout = 500; // ms; Timeout for smooth zooming; Used to prevent camera stutter
        private const uint VapixZoomFactorLevel = 100; // According to the HTTP API documentation this argument is based on a 0-9999 range, however the camera web client Javascript uses the 0-100 range.

        private readonly IPtzService ptzService;
        private readonly AreaZoomHelper mechanicalAreaZoom;

        private CrossHairControl? crossHairControl;
        private AreaZoomRectangle? areaZoomRectangle;

        private bool isMouseButtonPressed;
        /// <summary>
        /// Last continuous zoom speed sent: +50, -50, or 0 after a stop. Used to detect when the
        /// wheel direction reverses.
        /// </summary>
        private int currentZoomSpeed;

        static MechanicalPtzPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MechanicalPtzPanel), new FrameworkPropertyMetadata(typeof(MechanicalPtzPanel)));
        }

        /// <summary>Initializes a new instance of the <see cref="MechanicalPtzPanel"/> class.</summary>
        public MechanicalPtzPanel()
        {
            ptzService = ServiceResolver.Resolve<IPtzService>();
            mechanicalAreaZoom = new AreaZoomHelper();
        }

        /// <summary>
        /// Gets or sets the camera being controlled by this panel. Defines the PTZ capabilities to be available.
        /// </summary>
        public CameraModel Camera
        {
            get => (CameraModel)GetValue(CameraProperty);
            set => SetValue(CameraProperty, value);
        }

        /// <summary>
        /// Gets or sets the stream controller used for video surface geometry and coordinate calculations.
        /// If null, no coordinate transformations will be performed.
        /// </summary>
        [CanBeNull]
        public IStreamController StreamController
        {
            get => (IStreamController)GetValue(StreamControllerProperty);
            set => SetValue(StreamControllerProperty, value);
        }

        /// <summary>
        /// With no StreamController both checks are false, so gestures are not blocked on pause or
        /// stop state.
        /// </summary>
        private bool IsStreamingPaused => StreamController?.GraphState == FilterGraphState.Paused;

        private bool IsStreamingStopped => StreamController?.GraphState == FilterGraphState.Stopped;

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            crossHairControl = GetTemplateChild("CrossHair") as CrossHairControl;
            areaZoomRectangle = GetTemplateChild("AreaZoomRectangle") as AreaZoomRectangle;

            if (crossHairControl == null || areaZoomRectangle == null)
            {
                // Later handlers dereference areaZoomRectangle with !, which relies on this throw
                // when the template lacks either part.
                throw Asserter.FailException("Template parts not available");
            }
        }

        /// <inheritdoc />
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            // When visibility is changed, the mouse capture is also lost.
            // Do not send corresponding PTZ Vapix commands.
            if (!IsVisible)
            {
                isMouseButtonPressed = false;
                areaZoomRectangle!.Visibility = Visibility.Hidden;
                return;
            }

            if (!IsLoaded)
            {
                return;
            }

            // The area zoom is sent here, not in OnMouseUp, because releasing capture there raises
            // this event. Any other loss of capture while visible and loaded also commits the
            // dragged area.
            if (mechanicalAreaZoom.IsAboveThreshold)
            {
                if (StreamController is { } streamController)
                {
                    // The center is truncated to whole pixels, mapped onto the video surface, then
                    // scaled to decoded video pixels.
                    var centerPointOfTheZoomedArea = ToVideoCoordinate(streamController, 
                        VideoSurfaceGeometry.ToVideoCoordinates(streamController, 
                            new Point((int)mechanicalAreaZoom.CenterPoint.X, (int)mechanicalAreaZoom.CenterPoint.Y), 
                            this));

                    // A ZoomFactor of 2.5 becomes 250. The uint cast truncates, so 2.509 also
                    // gives 250.
                    ptzService.TryZoomToAreaAsync(Camera, centerPointOfTheZoomedArea, (uint)(mechanicalAreaZoom.ZoomFactor * VapixZoomFactorLevel), (uint)streamController.DecodedVideoSize.Width, (uint)streamController.DecodedVideoSize.Height).CrashOnFaulted();
                }
            }
        }

        /// <inheritdoc />
        protected override void OnTouchDown(TouchEventArgs e)
        {
            base.OnTouchDown(e);
            // Touch only centers the camera; there is no touch area zoom. Camera is assumed to be
            // set.
            if (!IsVisible || !IsLoaded || IsStreamingPaused || IsStreamingStopped || !Camera!.Capabilities.HasPtzMoveToCenter)
            {
                return;
            }
            var position = e.GetTouchPoint(this).Position;
            if (StreamController is { } streamController)
            {
                if (VideoSurfaceGeometry.ContainsPoint(streamController, position, this))
                {
                    TryMoveToPosition(streamController, e.GetTouchPoint(this).Position);
                    e.Handled = true;
                }
            }
        }

        /// <inheritdoc />
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.ChangedButton != MouseButton.Left || !IsVisible || !IsLoaded || areaZoomRectangle == null || IsStreamingPaused || IsStreamingStopped)
            {
                return;
            }

            var videoContainingPoint = VideoSurfaceGeometry.ContainsPoint(StreamController, e.GetPosition(this), this);
            if (!videoContainingPoint)
            {
                return;
            }

            // The drag start is only recorded when area zoom is supported. The press flag below is
            // set either way, so a plain click can still center on release.
            if (Camera!.Capabilities.HasAreaZoom)
            {
                var viewPortSize = new Size(ActualWidth, ActualHeight);
                mechanicalAreaZoom.StartPoint = e.GetPosition(this);
                mechanicalAreaZoom.SetViewPortSize(viewPortSize);
            }

            isMouseButtonPressed = true;
        }

        /// <inheritdoc />
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (!IsVisible || !IsLoaded || areaZoomRectangle == null)
            {
                return;
            }

            // Any other button ends the gesture without centering. Releasing capture here still
            // reaches OnLostMouseCapture.
            if (e.ChangedButton != MouseButton.Left)
            {
                isMouseButtonPressed = false;
                // The box is collapsed first, so the capture loss below sends no area zoom.
                mechanicalAreaZoom.EndPoint = mechanicalAreaZoom.StartPoint;
                ReleaseMouseCapture();
                areaZoomRectangle.Visibility = Visibility.Hidden;
                return;
            }

            // Capture is only taken once a drag passes the threshold, so a captured release is an
            // area zoom, committed in OnLostMouseCapture, and no centering happens.
            if (IsMouseCaptured)
            {
                isMouseButtonPressed = false;
                ReleaseMouseCapture();
                areaZoomRectangle.Visibility = Visibility.Hidden;
                e.Handled = true;
            }
            else
            {
                // An uncaptured release after a left press is a click. Center on it if it lies on
                // the video.
                if (isMouseButtonPressed && e.ChangedButton == MouseButton.Left && Camera!.Capabilities.HasPtzMoveToCenter)
                {
                    if (StreamController is { } streamController)
                    {
                        if (VideoSurfaceGeometry.ContainsPoint(streamController, e.GetPosition(this), this))
                        {
                            TryMoveToPosition(streamController, e.GetPosition(this));
                        }
                    }
                }
            }

            isMouseButtonPressed = false; // In case the mouse up event is issued outside of the parent's bounds, continuous zoom should be stopped. 
        }

        /// <inheritdoc />
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsVisible || !IsLoaded || areaZoomRectangle == null || Camera?.Capabilities?.HasAreaZoom != true || IsStreamingPaused)
            {
                return;
            }

            // While captured, the end point is clamped so the rectangle cannot extend past the
            // video.
            if (IsMouseCaptured)
            {
                mechanicalAreaZoom.EndPoint = VideoSurfaceGeometry.ClampToVideo(StreamController, e.GetPosition(this), this);
                areaZoomRectangle.RenderTransform = new TranslateTransform(mechanicalAreaZoom.TranslateTransformPoint.X, mechanicalAreaZoom.TranslateTransformPoint.Y);
                areaZoomRectangle.Width = mechanicalAreaZoom.AreaSize.Width;
                areaZoomRectangle.Height = mechanicalAreaZoom.AreaSize.Height;
                areaZoomRectangle.Visibility = mechanicalAreaZoom.IsAboveThreshold ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                // Before capture, the raw point is only used to test the threshold, so small
                // movements stay a click.
                if (isMouseButtonPressed)
                {
                    mechanicalAreaZoom.EndPoint = e.GetPosition(this);
                    if (mechanicalAreaZoom.IsAboveThreshold)
                    {
                        areaZoomRectangle.Visibility = Visibility.Visible;
                        CaptureMouse();
                    }
                }
            }
        }

        /// <inheritdoc />
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!IsVisible || !IsLoaded || IsStreamingPaused || !VideoSurfaceGeometry.ContainsPoint(StreamController, e.GetPosition(this), this))
            {
                return;
            }

            // Check if Shift or Ctrl keys are pressed to adjust focus or iris
            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.Shift:
                    // A positive delta focuses far here and closes the iris below.
                    ptzService.TryMoveAsync(Camera!, e.Delta > 0 ? Direction.FocusFar : Direction.FocusNear).CrashOnFaulted();
                    break;
                case ModifierKeys.Control:
                    ptzService.TryMoveAsync(Camera!, e.Delta > 0 ? Direction.IrisClose : Direction.IrisOpen).CrashOnFaulted();
                    break;
                default:
                    {
                        // A delta of zero counts as negative and zooms out.
                        var zoomSpeed = e.Delta > 0 ? ZoomSpeed : -ZoomSpeed;
                        // A reversal only stops the camera. The next notch starts the new
                        // direction because the speed is then 0. For example, up, up, down, down
                        // sends +50, +50, 0, -50.
                        if (currentZoomSpeed != 0 && currentZoomSpeed != zoomSpeed)
                        {
                            // The current zoom direction has been changed continuously stop the camera before applying new zoom direction
                            ptzService.TryContinuousZoomAsync(Camera!, 0).CrashOnFaulted();
                            currentZoomSpeed = 0;
                        }
                        else
                        {
                            // Continuously zoom in or out
                            ptzService.TryContinuousZoomAsync(Camera!, zoomSpeed, ZoomTimeout).CrashOnFaulted();
                            currentZoomSpeed = zoomSpeed;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Converts a point from the video surface coordinate system to the video coordinate system.
        /// </summary>
        /// <param name="streamController">The stream controller provider.</param>
        /// <param name="point">The point in the video surface coordinate system.</param>
        /// <returns>The point expressed in the video coordinate system.</returns>
        private Point ToVideoCoordinate([NotNull] IStreamController streamController, Point point)
        {
            // Scales by decoded size over control size. With ActualWidth 800 and a decoded width
            // of 1920, X 400 becomes 960. A zero ActualWidth or ActualHeight gives infinity or
            // NaN.
            return new Point(
                point.X / ActualWidth * streamController.DecodedVideoSize.Width,
                point.Y / ActualHeight * streamController.DecodedVideoSize.Height);
        }

        /// <summary>
        /// Centers the camera on a point in control coordinates, using the same two-step mapping as
        /// the area zoom.
        /// </summary>
        private void TryMoveToPosition([NotNull] IStreamController streamController, Point position)
        {
            // Convert from viewport-coordinates to video-surface-coordinates
            var positionInVideo = ToVideoCoordinate(streamController,
                VideoSurfaceGeometry.ToVideoCoordinates(streamController, position, this));
            ptzService.TryCenterAsync(Camera, positionInVideo, (uint)streamController.DecodedVideoSize.Width, (uint)streamController.DecodedVideoSize.Height).CrashOnFaulted();
        }
    }
}
