/*
 * Maps mouse input on a framework element to digital pan and zoom. A left press captures the
 * mouse, and moving beyond a dead zone turns the gesture into a drag that pans. Releasing without
 * dragging moves the view to the clicked point, and the wheel zooms around the cursor.
 * isLeftMouseDown, isDragging and lastDragPosition carry state across the events, and Initialize
 * and Uninitialize attach and detach all four handlers.
 */
namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.Core.Contracts;

    internal class DigitalPtzMouseHandler
    {
        /// <summary>
        /// Distance, in GetPosition units, that the pointer must travel from the press point before
        /// a drag starts.
        /// </summary>
        private const double ZoomDeadZoneSize = 5.0;

        private readonly FrameworkElement associatedObject;
        private readonly IDigitalPtzService digitalPtzService;
        private Point lastDragPosition;
        private bool isDragging;
        private bool isLeftMouseDown;

        internal DigitalPtzMouseHandler(FrameworkElement associatedObject, IDigitalPtzService digitalPtzService)
        {
            Parameter.RequiresNotNull(associatedObject);
            Parameter.RequiresNotNull(digitalPtzService);
            
            this.associatedObject = associatedObject;
            this.digitalPtzService = digitalPtzService;
        }

        public bool IsEnabled { get; set; }

        public void Initialize()
        {
            this.associatedObject.MouseLeftButtonUp += this.OnMouseUp;
            this.associatedObject.MouseLeftButtonDown += this.OnMouseDown;
            this.associatedObject.MouseMove += this.OnMouseMove;
            this.associatedObject.MouseWheel += this.OnMouseWheel;
        }

        public void Uninitialize()
        {
            this.associatedObject.MouseLeftButtonUp -= this.OnMouseUp;
            this.associatedObject.MouseLeftButtonDown -= this.OnMouseDown;
            this.associatedObject.MouseMove -= this.OnMouseMove;
            this.associatedObject.MouseWheel -= this.OnMouseWheel;
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.isLeftMouseDown = false;

            Point point = e.GetPosition(this.associatedObject);
            if (this.associatedObject.IsMouseCaptured)
            {
                this.associatedObject.ReleaseMouseCapture();
            }
            
            // Ending a drag clamps the zoom and skips the click action, and this happens even
            // while disabled, so the drag state is always reset on release.
            if (this.isDragging)
            {
                this.isDragging = false;
                this.digitalPtzService.ClampZoom(this.associatedObject);
                return;
            }

            if (!this.IsEnabled)
            {
                return;
            }
       
            // A release with no drag counts as a click and moves the view toward the pointer.
            this.digitalPtzService.MoveTo(this.associatedObject, point, ZoomTranslation.BellCurve, false);
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The flag is set before the enabled and double-click checks, so only capture and the
            // drag anchor depend on them.
            this.isLeftMouseDown = true;

            if (!this.IsEnabled || e.ClickCount > 1)
            {
                return;
            }

            this.lastDragPosition = e.GetPosition(this.associatedObject);
            this.associatedObject.CaptureMouse();
            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!this.IsEnabled || !this.isLeftMouseDown)
            {
                return;
            }

            Point point = e.GetPosition(this.associatedObject);
            // Until dragging starts, lastDragPosition stays at the press point, so the delta
            // accumulates. Example: press at (100,100), pointer at (103,104) gives delta (-3,-4),
            // length 5, which is not above 5, so no drag. At (104,104) the length is about 5.66
            // and dragging begins.
            Vector delta = new Vector(this.lastDragPosition.X - point.X, this.lastDragPosition.Y - point.Y);
            if (delta.Length > ZoomDeadZoneSize)
            {
                this.isDragging = true;
            }

            if (!this.isDragging)
            {
                return;
            }

            // Once dragging, the anchor follows the pointer, so each Move receives only the step
            // since the last event.
            this.lastDragPosition = point;
            this.digitalPtzService.Move(delta, this.associatedObject);
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Point position = e.GetPosition(this.associatedObject);
            if (!this.IsEnabled)
            {
                return;
            }

            // Example: a wheel delta of -120 zooms by -6.0 and then clamps, while +120 zooms by
            // 6.0 with no clamp.
            if (e.Delta < 0)
            {
                this.digitalPtzService.Zoom(this.associatedObject, position, e.Delta * 0.05f);
                this.digitalPtzService.ClampZoom(this.associatedObject);
            }
            else
            {
                this.digitalPtzService.Zoom(this.associatedObject, position, e.Delta * 0.05f);
            }

            e.Handled = true;
        }
    }
}
