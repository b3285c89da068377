/*
 * Maps left-button clicks, drags and wheel turns on an element to digital PTZ. Pressing the button
 * records the position and captures the mouse. Moving the pointer beyond a 5-unit dead zone turns
 * the gesture into a drag that pans by each movement. Releasing after a drag clamps the zoom,
 * while releasing without a drag moves the view to the clicked point. The wheel zooms about the
 * cursor. Initialize and Uninitialize add and remove the four event handlers as a pair.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using ZoomTranslation = Client.Views.Cameras.Private.Modules.Helpers.ZoomTranslation;

namespace Client.LiveView.Ptz.Private
{
    internal class DigitalPtzMouseHandler
    {
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once NotAccessedField.Local
        private readonly FrameworkElement associatedObject;

        private readonly IDigitalPtzService digitalPtzService;

        /// <summary>
        /// Distance, in the element's device-independent units, that the pointer must travel from
        /// the press point before its motion counts as a drag.
        /// </summary>
        private const double ZoomDeadZoneSize = 5;

        private Point lastDragPosition;

        private bool isDragging;

        private bool isLeftMouseDown;

        internal DigitalPtzMouseHandler(
            FrameworkElement associatedObject,
            IDigitalPtzService digitalPtzService)
        {
            Parameter.RequiresNotNull(associatedObject, nameof(associatedObject));
            Parameter.RequiresNotNull(digitalPtzService, nameof(digitalPtzService));

            this.associatedObject = associatedObject;
            this.digitalPtzService = digitalPtzService;
        }

        public bool IsEnabled { get; set; }

        public void Initialize()
        {
            associatedObject.MouseLeftButtonUp += OnMouseUp;
            associatedObject.MouseLeftButtonDown += OnMouseDown;
            associatedObject.MouseMove += OnMouseMove;
            associatedObject.MouseWheel += OnMouseWheel;
        }

        public void Uninitialize()
        {
            associatedObject.MouseLeftButtonUp -= OnMouseUp;
            associatedObject.MouseLeftButtonDown -= OnMouseDown;
            associatedObject.MouseMove -= OnMouseMove;
            associatedObject.MouseWheel -= OnMouseWheel;
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The button state is cleared before the enabled check, so it stays correct even while
            // the handler is disabled.
            isLeftMouseDown = false;

            var position = e.GetPosition(associatedObject);

            if (associatedObject.IsMouseCaptured)
            {
                associatedObject.ReleaseMouseCapture();
            }

            // A drag always ends with a clamp, even if the handler was disabled partway through
            // it.
            if (isDragging)
            {
                isDragging = false;

                digitalPtzService.ClampZoom(associatedObject);
            }
            else
            {
                if (!IsEnabled)
                {
                    return;
                }

                // A release without a drag is a click, and the view moves to the clicked point.
                digitalPtzService.MoveTo(associatedObject, position, ZoomTranslation.BellCurve, false);
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            isLeftMouseDown = true;

            // The second press of a double click starts no capture and is left unhandled, but
            // isLeftMouseDown has already been set.
            if (!IsEnabled || e.ClickCount > 1)
            {
                return;
            }

            lastDragPosition = e.GetPosition(associatedObject);
            // Capture keeps move and up events arriving after the pointer leaves the element.
            associatedObject.CaptureMouse();

            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsEnabled || !isLeftMouseDown)
            {
                return;
            }

            var currentPosition = e.GetPosition(associatedObject);
            // The vector points from the current position back to the last one, so dragging 10
            // units right passes (-10, 0) to Move.
            var dragDirection = new Vector(lastDragPosition.X - currentPosition.X, lastDragPosition.Y - currentPosition.Y);

            // lastDragPosition updates only once a drag has begun, so the first test measures from
            // the press point. For example, two moves of 3 units give a length of 6, which exceeds
            // 5 and starts the drag with Move(-6, 0). After that, movements of any size pan the
            // view.
            if (dragDirection.Length > ZoomDeadZoneSize)
            {
                isDragging = true;
            }

            if (!isDragging)
            {
                return;
            }

            lastDragPosition = currentPosition;

            digitalPtzService.Move(dragDirection, associatedObject);
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var position = e.GetPosition(associatedObject);

            if (!IsEnabled)
            {
                return;
            }

            // A negative delta, from a wheel turned toward the user, zooms out and clamps; a
            // positive delta zooms in without clamping. A standard notch of 120 gives a step of 6.
            if (e.Delta < 0)
            {
                digitalPtzService.Zoom(associatedObject, position, e.Delta * 0.05f);
                digitalPtzService.ClampZoom(associatedObject);
            }
            else
            {
                digitalPtzService.Zoom(associatedObject, position, e.Delta * 0.05f);
            }

            e.Handled = true;
        }
    }
}
