namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using Telvonex.MediaEngine.Dewarp;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core.Contracts;
    using Client.Common.UI;

    /// <summary>
    /// The dewarp PTZ touch handler.
    /// </summary>
    internal class DewarpPtzTouchHandler
    {
        /// <summary>
        /// The associated object.
        /// </summary>
        private readonly FrameworkElement associatedObject;

        /// <summary>
        /// The active touch devices.
        /// </summary>
        private readonly Dictionary<int, TouchDevice> activeTouchDevices = new Dictionary<int, TouchDevice>();

        /// <summary>
        /// The zoom center point.
        /// </summary>
        private Point zoomCenterPoint;

        /// <summary>
        /// The touch point displacement length.
        /// </summary>
        private double touchPointDisplacementLength;

        /// <summary>
        /// Initializes a new instance of the <see cref="DewarpPtzTouchHandler" /> class.
        /// </summary>
        /// <param name="associatedObject">
        /// The associated object.
        /// </param>
        internal DewarpPtzTouchHandler(FrameworkElement associatedObject)
        {
            // The handler keeps the element for its lifetime and unsubscribes from it in
            // Uninitialize, so a null element would fail only later at event time.
            Parameter.RequiresNotNull(associatedObject);

            this.associatedObject = associatedObject;

            // Subscribing here means touch events arrive at once, but every handler ignores them
            // until IsEnabled is set to true.
            this.associatedObject.TouchDown += this.OnTouchDown;
            this.associatedObject.TouchUp += this.OnTouchUp;
            this.associatedObject.TouchMove += this.OnTouchMove;
        }

        /// <summary>
        /// Gets or sets the dewarp controller.
        /// </summary>
        public IDewarpController DewarpController { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Un-initializes this instance.
        /// </summary>
        public void Uninitialize()
        {
            // Must be called before the handler is dropped; the element's events otherwise keep
            // this instance alive and still calling the controller.
            this.associatedObject.TouchDown -= this.OnTouchDown;
            this.associatedObject.TouchUp -= this.OnTouchUp;
            this.associatedObject.TouchMove -= this.OnTouchMove;
        }

        /// <summary>
        /// Occurs when [touch down].
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            // Only two contacts are tracked: a third finger is ignored while two are down, so
            // pinch math always reads the first two entries.
            if (!this.IsEnabled || this.activeTouchDevices.Count > 1)
            {
                return;
            }

            // Indexing by device id means a repeated TouchDown for the same id replaces the entry
            // instead of growing the count.
            this.activeTouchDevices[e.TouchDevice.Id] = e.TouchDevice;
            // Capture keeps TouchUp coming for this finger off the element, so its entry is
            // always removed.
            this.associatedObject.CaptureTouch(e.TouchDevice);

            // One finger starts a drag; the controller gets pixel coordinates, not
            // device-independent units.
            if (this.activeTouchDevices.Count == 1)
            {
                Point touchPoint = e.GetTouchPoint(this.associatedObject).Position;
                this.DewarpController?.EnterDragState(this.associatedObject.PointToPixel(touchPoint));
                return;
            }

            // A second finger switches to pinch: the midpoint becomes the zoom centre and the
            // finger distance the baseline. For fingers at (100,100) and (300,100) the centre is
            // (200,100) and the baseline 200.
            var touchDevices = this.activeTouchDevices.ToList();
            Point point1 = touchDevices[0].Value.GetTouchPoint(this.associatedObject).Position;
            Point point2 = touchDevices[1].Value.GetTouchPoint(this.associatedObject).Position;
            var distanceVector = new Vector(point2.X - point1.X, point2.Y - point1.Y);
            this.zoomCenterPoint = this.associatedObject.PointToPixel(Vector.Multiply(0.5, distanceVector) + point1);
            this.touchPointDisplacementLength = distanceVector.Length;
        }

        /// <summary>
        /// Occurs when [touch move].
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnTouchMove(object sender, TouchEventArgs e)
        {
            // Moves from fingers that were never accepted at TouchDown (for example a third
            // finger) are ignored.
            if (!this.IsEnabled || !this.activeTouchDevices.ContainsKey(e.TouchDevice.Id))
            {
                return;
            }

            if (this.activeTouchDevices.Count == 1)
            {
                Point touchPoint = e.GetTouchPoint(this.associatedObject).Position;
                this.DewarpController?.Drag(this.associatedObject.PointToPixel(touchPoint));
                return;
            }

            // Each move re-reads both fingers so the length compares against the last length that
            // caused a zoom, not the previous event.
            var touchDevices = this.activeTouchDevices.ToList();
            Point point1 = this.associatedObject.PointToPixel(touchDevices[0].Value.GetTouchPoint(this.associatedObject).Position);
            Point point2 = this.associatedObject.PointToPixel(touchDevices[1].Value.GetTouchPoint(this.associatedObject).Position);

            var distanceVector = new Vector(point2.X - point1.X, point2.Y - point1.Y);

            double currentLength = distanceVector.Length;
            // Positive when fingers spread, negative when they pinch together.
            double touchPointDisplacementChange = currentLength - this.touchPointDisplacementLength;

            const double DisplacementChangeThreshold = 0.005;
            const int ZoomFactor = 12;

            // Zoom fires in fixed steps of 12 once the distance changes by more than 0.005; the
            // baseline only moves when a step fires, so tiny jitter accumulates until it crosses
            // the threshold.
            if (touchPointDisplacementChange > DisplacementChangeThreshold)
            {
                this.DewarpController?.Zoom(ZoomFactor, this.zoomCenterPoint);
                this.touchPointDisplacementLength = currentLength;
            }
            else if (touchPointDisplacementChange < -DisplacementChangeThreshold)
            {
                this.DewarpController?.Zoom(-ZoomFactor, this.zoomCenterPoint);
                this.touchPointDisplacementLength = currentLength;
            }

            // Marked handled only in the pinch path; single-finger drag moves still route on.
            e.Handled = true;
        }

        /// <summary>
        /// Occurs when [touch up].
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnTouchUp(object sender, TouchEventArgs e)
        {
            // Despite its name this holds the touch device id used as the dictionary key.
            var timeStamp = e.TouchDevice.Id;

            if (!this.activeTouchDevices.Remove(timeStamp) || !this.IsEnabled)
            {
                return;
            }

            Point touchPoint = e.GetTouchPoint(this.associatedObject).Position;

            // ExitDragState is sent for every lifted tracked finger, including the second finger
            // of a pinch.
            this.DewarpController?.ExitDragState(this.associatedObject.PointToPixel(touchPoint));
        }
    }
}
