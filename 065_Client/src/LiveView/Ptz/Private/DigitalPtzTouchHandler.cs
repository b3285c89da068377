/*
 * Turns one- and two-finger touch on an element into digital PTZ. At most two touch devices are
 * tracked and captured. With one finger, a movement past the dead zone pans the view and a tap
 * moves the view to the touched point. With two fingers, their midpoint becomes the drag position,
 * and a change in finger distance beyond the dead zone starts a zoom by the average of the recent
 * distance ratios. When one finger remains the gesture continues from it, and when none remain the
 * state resets and the zoom is clamped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Client.Common.UI;
using ZoomTranslation = Client.Views.Cameras.Private.Modules.Helpers.ZoomTranslation;

namespace Client.LiveView.Ptz.Private
{
    internal class DigitalPtzTouchHandler
    {
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once NotAccessedField.Local
        private readonly FrameworkElement associatedObject;

        private readonly IDigitalPtzService digitalPtzService;

        /// <summary>
        /// Rolling window of up to ten recent finger-distance ratios; the zoom uses their average,
        /// which damps jitter.
        /// </summary>
        private readonly Queue<double> zoomLengthRatio = new Queue<double>();

        /// <summary>
        /// Keyed by device Id, so a repeated Id overwrites its entry; TouchDown stops adding once
        /// two entries exist.
        /// </summary>
        private readonly Dictionary<int, TouchDevice> activeTouchDevices = new Dictionary<int, TouchDevice>();

        private const double ZoomDeadZoneSize = 5;

        private const int ZoomLengthRatioSampleCount = 10;

        /// <summary>
        /// Baseline finger distance: it is set when the second finger lands and updated only while
        /// zooming.
        /// </summary>
        private double touchPointDisplacementLength;

        private Point lastDragPosition;

        private bool isDragging;

        private bool isZooming;

        internal DigitalPtzTouchHandler(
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
            associatedObject.TouchUp += OnTouchUp;
            associatedObject.TouchDown += OnTouchDown;
            associatedObject.TouchMove += OnTouchMove;
        }

        public void Uninitialize()
        {
            associatedObject.TouchUp -= OnTouchUp;
            associatedObject.TouchDown -= OnTouchDown;
            associatedObject.TouchMove -= OnTouchMove;
        }

        private void OnTouchUp(object sender, TouchEventArgs e)
        {
            if (!IsEnabled)
            {
                // A finger lifted while disabled is still forgotten, so it never blocks later touches.
                if (activeTouchDevices.Remove(e.TouchDevice.Id) && activeTouchDevices.Count == 0)
                {
                    isDragging = false;
                    isZooming = false;
                    zoomLengthRatio.Clear();
                }

                return;
            }

            // Fingers that were never tracked, such as a third one, are ignored.
            if (!activeTouchDevices.ContainsKey(e.TouchDevice.Id))
            {
                return;
            }

            activeTouchDevices.Remove(e.TouchDevice.Id);
            associatedObject.ReleaseTouchCapture(e.TouchDevice);

            if (isDragging || isZooming)
            {
                // When one finger remains, the drag anchor jumps to that finger so panning
                // continues without a leap, and the zoom is not yet clamped.
                if (activeTouchDevices.Count == 1)
                {
                    lastDragPosition = associatedObject.ConvertToAbsolutePosition(activeTouchDevices.Last().Value.GetTouchPoint(associatedObject).Position);    
                    return;
                }

                // With at most two fingers tracked, reaching this point means none remain, so the
                // gesture state resets and the zoom is clamped.
                isDragging = false;
                isZooming = false;
                zoomLengthRatio.Clear();

                digitalPtzService.ClampZoom(associatedObject);
                return;
            }

            // A lift with no drag or zoom is a tap, and the view moves to that point.
            var center = e.GetTouchPoint(associatedObject).Position;
            digitalPtzService.MoveTo(associatedObject, center, ZoomTranslation.BellCurve, false);
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            // A third finger is ignored while two are already down.
            if (!IsEnabled || activeTouchDevices.Count > 1)
            {
                return;
            }

            activeTouchDevices[e.TouchDevice.Id] = e.TouchDevice;
            associatedObject.CaptureTouch(e.TouchDevice);

            if (activeTouchDevices.Count == 1)
            {
                // The first finger becomes the drag anchor.
                lastDragPosition = associatedObject.ConvertToAbsolutePosition(e.GetTouchPoint(associatedObject).Position);
                return;
            }

            // The second finger sets the anchor to the midpoint and records the baseline distance.
            // For example, fingers at (100, 100) and (200, 100) give a midpoint of (150, 100) and
            // a distance of 100.
            var topway = activeTouchDevices.ToList();
            var touchPoint1 = topway[0].Value.GetTouchPoint(associatedObject).Position;
            var touchPoint2 = topway[1].Value.GetTouchPoint(associatedObject).Position;

            var touchPointDisplacementVector = new Vector(touchPoint2.X - touchPoint1.X, touchPoint2.Y - touchPoint1.Y);

            lastDragPosition = Vector.Add(Vector.Multiply(0.5, touchPointDisplacementVector), touchPoint1);
            touchPointDisplacementLength = touchPointDisplacementVector.Length;
        }

        private void OnTouchMove(object sender, TouchEventArgs e)
        {
            if (!IsEnabled || !activeTouchDevices.ContainsKey(e.TouchDevice.Id))
            {
                return;
            }

            if (activeTouchDevices.Count < 1)
            {
                return;
            }

            // With one finger, the gesture centre is that finger's own position.
            var centerPosition = associatedObject.ConvertToAbsolutePosition(e.GetTouchPoint(associatedObject).Position);

            if (activeTouchDevices.Count > 1)
            {
                var topway = activeTouchDevices.ToList();
                var touchPoint1 = topway[0].Value.GetTouchPoint(associatedObject).Position;
                var touchPoint2 = topway[1].Value.GetTouchPoint(associatedObject).Position;

                var touchPointDisplacementVector = new Vector(touchPoint2.X - touchPoint1.X, touchPoint2.Y - touchPoint1.Y);
                var currTouchPointDisplacementLength = new Vector(touchPoint2.X - touchPoint1.X, touchPoint2.Y - touchPoint1.Y).Length;

                // For example, with a baseline of 100 and a current distance of 120, the delta is
                // 20, which exceeds 5 and starts zooming, and the ratio is 1.2.
                var displacementDelta = currTouchPointDisplacementLength - touchPointDisplacementLength;
                var lengthRatio = currTouchPointDisplacementLength / touchPointDisplacementLength;

                // A ratio is queued on every two-finger move, even before zooming begins, so the
                // first averages also include samples taken before the zoom.
                zoomLengthRatio.Enqueue(lengthRatio);
                if (zoomLengthRatio.Count() > ZoomLengthRatioSampleCount)
                {
                    zoomLengthRatio.Dequeue();
                }

                if (Math.Abs(displacementDelta) > ZoomDeadZoneSize)
                {
                    isZooming = true;
                }

                // With two fingers, the midpoint replaces the moving finger's position as the
                // centre.
                centerPosition = Vector.Add(Vector.Multiply(0.5, touchPointDisplacementVector), touchPoint1);

                if (isZooming)
                {
                    // The baseline moves to the current distance, so each ratio is measured
                    // against the previous zoom step. The zoom centres on the previous midpoint.
                    touchPointDisplacementLength = currTouchPointDisplacementLength;
                    digitalPtzService.ZoomLinear(associatedObject, lastDragPosition, zoomLengthRatio.Average());
                }
            }

            // As with the mouse, the vector runs from the new centre back to the old one, so
            // moving the midpoint also pans while pinching.
            var dragDirection = new Vector(lastDragPosition.X - centerPosition.X, lastDragPosition.Y - centerPosition.Y);

            if (dragDirection.Length > ZoomDeadZoneSize)
            {
                // Once set, isDragging stays true until the last finger lifts.
                isDragging = true;
            }

            if (isDragging)
            {
                lastDragPosition = centerPosition;
                digitalPtzService.Move(dragDirection, associatedObject);
            }

            // Only moves from tracked fingers while the handler is enabled reach this point and
            // are marked handled.
            e.Handled = true;
        }
    }
}
