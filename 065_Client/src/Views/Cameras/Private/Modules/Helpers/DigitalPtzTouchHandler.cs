/*
 * Maps touch input on a framework element to digital pan and zoom. Up to two touch devices are
 * tracked by id. One finger drags to pan, a tap with no drag or zoom moves the view to the lifted
 * point, and two fingers pinch to zoom with ZoomLinear. lastDragPosition is the anchor shared by
 * all handlers: the finger's absolute position for one touch, or the midpoint for two.
 * touchPointDisplacementLength is the reference distance between the fingers. Initialize and
 * Uninitialize attach and detach the three handlers.
 */
namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using Telvonex.Core.Contracts;

    using Client.Common.UI;

    internal class DigitalPtzTouchHandler
    {
        private const double ZoomDeadZoneSize = 5.0;

        /// <summary>
        /// Only the latest ten pinch ratios are kept, and their average is passed to ZoomLinear to
        /// smooth the zoom.
        /// </summary>
        private const int ZoomLengthRatioSampleCount = 10;

        private readonly FrameworkElement associatedObject;

        private readonly IDigitalPtzService digitalPtzService;

        private double touchPointDisplacementLength;

        private Point lastDragPosition;

        private bool isDragging;

        private bool isZooming;

        private readonly Queue<double> zoomLengthRatio = new Queue<double>();

        private readonly Dictionary<int, System.Windows.Input.TouchDevice> activeTouchDevices = new Dictionary<int, System.Windows.Input.TouchDevice>();

        internal DigitalPtzTouchHandler(FrameworkElement associatedObject, IDigitalPtzService digitalPtzService)
        {
            Parameter.RequiresNotNull(associatedObject);
            Parameter.RequiresNotNull(digitalPtzService);

            this.associatedObject = associatedObject;
            this.digitalPtzService = digitalPtzService;
        }

        public bool IsEnabled { get; set; }

        public void Initialize()
        {
            this.associatedObject.TouchUp += this.OnTouchUp;
            this.associatedObject.TouchDown += this.OnTouchDown;
            this.associatedObject.TouchMove += this.OnTouchMove;
        }

        public void Uninitialize()
        {
            this.associatedObject.TouchUp -= this.OnTouchUp;
            this.associatedObject.TouchDown -= this.OnTouchDown;
            this.associatedObject.TouchMove -= this.OnTouchMove;
        }

        private void OnTouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (!this.IsEnabled)
            {
                // While disabled, a lift still removes its device, and the last lift resets the
                // gesture state, so re-enabling does not resume a stale gesture. Touch capture is
                // not released on this path.
                if (this.activeTouchDevices.Remove(e.TouchDevice.Id) && this.activeTouchDevices.Count == 0)
                {
                    this.isDragging = false;
                    this.isZooming = false;
                    this.zoomLengthRatio.Clear();
                }

                return;
            }

            if (!this.activeTouchDevices.ContainsKey(e.TouchDevice.Id))
            {
                return;
            }

            this.activeTouchDevices.Remove(e.TouchDevice.Id);
            this.associatedObject.ReleaseTouchCapture(e.TouchDevice);

            if (this.isDragging || this.isZooming)
            {
                // Lifting one of two fingers after a drag or zoom re-anchors on the remaining
                // finger, so panning continues from its current position without a jump.
                if (this.activeTouchDevices.Count == 1)
                {
                    var touch = this.activeTouchDevices.Last().Value;
                    this.lastDragPosition = this.associatedObject.ConvertToAbsolutePosition(touch.GetTouchPoint(this.associatedObject).Position);
                }
                else
                {
                    // The last finger lifting ends the gesture, clears the ratio samples and
                    // clamps the zoom.
                    this.isDragging = false;
                    this.isZooming = false;
                    this.zoomLengthRatio.Clear();
                    this.digitalPtzService.ClampZoom(this.associatedObject);
                }
            }
            else
            {
                var position = e.GetTouchPoint(this.associatedObject).Position;
                // A lift with no drag or zoom is treated as a tap.
                this.digitalPtzService.MoveTo(this.associatedObject, position, ZoomTranslation.BellCurve, false);
            }
        }

        private void OnTouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (!this.IsEnabled)
            {
                return;
            }

            // Once two devices are tracked, further touches are ignored.
            if (this.activeTouchDevices.Count > 1)
            {
                return;
            }

            this.activeTouchDevices[e.TouchDevice.Id] = e.TouchDevice;
            this.associatedObject.CaptureTouch(e.TouchDevice);

            if (this.activeTouchDevices.Count == 1)
            {
                this.lastDragPosition = this.associatedObject.ConvertToAbsolutePosition(e.GetTouchPoint(this.associatedObject).Position);
            }
            else
            {
                var touches = this.activeTouchDevices.ToList();
                var position0 = touches[0].Value.GetTouchPoint(this.associatedObject).Position;
                var position1 = touches[1].Value.GetTouchPoint(this.associatedObject).Position;

                var delta = new Vector(position1.X - position0.X, position1.Y - position0.Y);
                // With two fingers the anchor becomes their midpoint, position0 plus half the
                // vector to position1. Their distance becomes the reference for pinch detection.
                this.lastDragPosition = Vector.Add(Vector.Multiply(0.5, delta), position0);
                this.touchPointDisplacementLength = delta.Length;
            }
        }

        private void OnTouchMove(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (!this.IsEnabled)
            {
                return;
            }

            if (!this.activeTouchDevices.ContainsKey(e.TouchDevice.Id))
            {
                return;
            }

            // Can only be one or two touch devices.
            if (this.activeTouchDevices.Count < 1)
            {
                // Only one or two tracked devices reach the code below.
                return;
            }

            var lastPosition = this.associatedObject.ConvertToAbsolutePosition(e.GetTouchPoint(this.associatedObject).Position);
            if (this.activeTouchDevices.Count > 1)
            {
                var touches = this.activeTouchDevices.ToList();

                var position0 = touches[0].Value.GetTouchPoint(this.associatedObject).Position;
                var position1 = touches[1].Value.GetTouchPoint(this.associatedObject).Position;

                var delta = new Vector(position1.X - position0.X, position1.Y - position0.Y);
                double distanceBetweenBoth = new Vector(position1.X - position0.X, position1.Y - position0.Y).Length;
                // Example: reference 100, current distance 110 gives diff 10, which is above 5, so
                // zooming starts and ratio 1.1 is queued. While zooming, the reference is then
                // reset to 110, so later ratios compare against the previous move and not the
                // start.
                var distanceDiff = distanceBetweenBoth - this.touchPointDisplacementLength;
                double ratio = distanceBetweenBoth / this.touchPointDisplacementLength;
                this.zoomLengthRatio.Enqueue(ratio);

                if (this.zoomLengthRatio.Count() > ZoomLengthRatioSampleCount)
                {
                    this.zoomLengthRatio.Dequeue();
                }

                if (Math.Abs(distanceDiff) > ZoomDeadZoneSize)
                {
                    this.isZooming = true;
                }

                lastPosition = Vector.Add(Vector.Multiply(0.5, delta), position0);

                if (this.isZooming)
                {
                    this.touchPointDisplacementLength = distanceBetweenBoth;
                    // Zoom centers on the previous anchor, lastDragPosition, before the anchor is
                    // moved to the new midpoint further down.
                    this.digitalPtzService.ZoomLinear(this.associatedObject, this.lastDragPosition, this.zoomLengthRatio.Average());
                }
            }

            // The drag delta runs from the anchor to the current point or midpoint. It must exceed
            // 5 once to start dragging, after which every move pans by the step since the anchor.
            var currentDragDelta = new Vector(this.lastDragPosition.X - lastPosition.X, this.lastDragPosition.Y - lastPosition.Y);

            if (currentDragDelta.Length > ZoomDeadZoneSize)
            {
                this.isDragging = true;
            }

            if (this.isDragging)
            {
                this.lastDragPosition = lastPosition;
                this.digitalPtzService.Move(currentDragDelta, this.associatedObject);
            }

            e.Handled = true;
        }
    }
}
