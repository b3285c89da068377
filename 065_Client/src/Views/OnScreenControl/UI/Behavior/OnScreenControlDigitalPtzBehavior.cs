using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Common.UI.Controls.Streaming;
using Client.Views.OnScreenControl.UI.Parameters;

namespace Client.Views.OnScreenControl.UI.Behavior
{
    /// <summary>
    /// Attaches digital PTZ context to the coordinate pickers.
    /// </summary>
    public class OnScreenControlDigitalPtzBehavior : BehaviorBase<FrameworkElement>
    {
        private readonly IZoomNotificationService zoomNotificationService;

        public OnScreenControlDigitalPtzBehavior()
        {
            // Resolved when the behavior is constructed, so the service must already be registered
            // when XAML creates it.
            zoomNotificationService = Telvonex.DependencyInjection.ServiceResolver.Resolve<IZoomNotificationService>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            zoomNotificationService.ZoomStateChanged += OnZoomedStateChanged;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            zoomNotificationService.ZoomStateChanged -= OnZoomedStateChanged;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is Canvas canvas))
            {
                return;
            }

            var model = AssociatedObject.FindDataContextParent<OnScreenControlWindowViewModel>();

            if (model?.StreamController != null)
            {
                // Sizing the canvas to the decoded video makes its units video pixels.
                canvas.Width = model.StreamController.DecodedVideoSize.Width;
                canvas.Height = model.StreamController.DecodedVideoSize.Height;
            }

            // Zero means the controller's current zoom level is used.
            AssociatedObject.RenderTransform = GetAdjustedRenderTransform(canvas, 0);
        }

        private void OnZoomedStateChanged(object sender, ZoomEventArgs e)
        {
            AssociatedObject.RenderTransform = GetAdjustedRenderTransform(AssociatedObject, e.ZoomLevel);
        }

        private Transform GetAdjustedRenderTransform(FrameworkElement canvas, double upcomingZoomLevel)
        {
            var model = AssociatedObject.FindDataContextParent<OnScreenControlWindowViewModel>();

            // Only coordinate pickers get a transform; any other view gets none.
            if (model?.StreamController == null || !(model.CurrentViewModel is CoordinateParameterViewModel))
            {
                return Transform.Identity;
            }

            const double DefaultVideoRatio = 0.5; // We use the center of the video as a reference point
            var renderTransform = new TransformGroup();

            // Reads Width and Height, not the actual size, so the explicit size set on load must
            // be in place. Unset, both are NaN.
            var currentCanvasWidth = AssociatedObject.Width; 
            var currentCanvasHeight = AssociatedObject.Height;

            var adjustedCanvasWidth = currentCanvasWidth;
            var adjustedCanvasHeight = currentCanvasHeight;

            // Compensate for using true fill mode
            if (model.StreamController.FillMode == Telvonex.MediaEngine.Streaming.Data.FillMode.TrueFill)
            {
                // This writes to the shared stream controller, so the video itself switches to
                // keeping its aspect ratio. Because the mode changes here, later calls skip this
                // block and no longer add this scale.
                model.StreamController.FillMode = Telvonex.MediaEngine.Streaming.Data.FillMode.KeepAspectRatio;

                var aspectRatio = currentCanvasWidth / (float)currentCanvasHeight;
                var decodedAspectRatio = model.VideoSurfaceSize.Width / (float)model.VideoSurfaceSize.Height;

                adjustedCanvasWidth = canvas.Height * aspectRatio;
                adjustedCanvasHeight = canvas.Height; // <- Since the canvas is always height-biased
                currentCanvasWidth = canvas.Width;
                currentCanvasHeight = canvas.Width / aspectRatio;
                var adjustedRatio = adjustedCanvasWidth / currentCanvasWidth;

                // But, sometimes, the decoded aspect ratio is larger than the current aspect ratio, 
                // so we undo this transformation by changing the dimensions slightly.
                if (decodedAspectRatio >= aspectRatio)
                {
                    adjustedCanvasWidth = canvas.Width;
                    adjustedCanvasHeight = canvas.Width / aspectRatio;
                    currentCanvasWidth = canvas.Height * aspectRatio;
                    currentCanvasHeight = canvas.Height;
                    adjustedRatio = adjustedCanvasHeight / currentCanvasHeight; // <- Or height
                }

                // The scale is uniform, so the overlay keeps the video's proportions.
                renderTransform.Children.Add(new ScaleTransform(adjustedRatio, adjustedRatio));
            }

            // Digital PTZ compensation, move the canvas to fit the zoomed position according to the point, 
            // then scale it and move it back to where it was by default
            var zoomLevel = model.StreamController.ZoomLevel;

            if (upcomingZoomLevel != 0)
            {
                // Event is fired before the actual zoom level is changed in the device.
                // So that we can adjust the render transform while zooming.
                zoomLevel = upcomingZoomLevel;
            }

            var centerOffset = model.StreamController.PtzState.DigitalPtzState.CenterOffset;
            // The center offset is relative to the video center; adding 0.5 turns it into a
            // fraction from the top-left corner.
            var cornerOffsetX = centerOffset.X + DefaultVideoRatio;
            var cornerOffsetY = centerOffset.Y + DefaultVideoRatio;
            // The order matters: move the zoom point to the origin, scale, then move it to the
            // canvas center. Example: width 1920 and offset X 0.1 give 0.6 and a shift of -1152. A
            // point at x 1152 lands at 0, stays 0 after scaling and ends at 960, the canvas
            // center.
            var mirrorTransform = new TranslateTransform(cornerOffsetX * adjustedCanvasWidth * -1, cornerOffsetY * adjustedCanvasHeight * -1);
            var scaleTransform = new ScaleTransform(zoomLevel, zoomLevel);
            var moveBackTransform = new TranslateTransform(DefaultVideoRatio * currentCanvasWidth, DefaultVideoRatio * currentCanvasHeight);
            renderTransform.Children.Add(mirrorTransform);
            renderTransform.Children.Add(scaleTransform);
            renderTransform.Children.Add(moveBackTransform);
            return renderTransform;
        }
    }
}
