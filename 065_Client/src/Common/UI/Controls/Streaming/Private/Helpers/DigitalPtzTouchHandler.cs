/*
 * Turns touch gestures on one element into digital PTZ calls. Up to two touch devices are tracked
 * by id: one finger drags with Move, and two fingers pinch with ZoomLinear while their midpoint
 * also drags. A short tap that neither dragged nor zoomed animates the view toward the tapped
 * point. Lifting fingers until fewer than one remains after a gesture ends it and calls ClampZoom.
 * IsEnabled gates the handlers, and Initialize and Uninitialize attach and detach them.
 */
namespace Client.Common.UI.Controls.Streaming.Private.Helpers;


using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Telvonex.Core.Contracts;


internal class DigitalPtzTouchHandler
{
    /// <summary>
    /// A pinch distance change or a drag must exceed this many units before it counts as zooming or
    /// dragging.
    /// </summary>
    private const double ZoomDeadZoneSize = 5;
    private const int ZoomLengthRatioSampleCount = 10;
    /// <summary>
    /// Holds the last ten pinch ratios; their average smooths each zoom step.
    /// </summary>
    private readonly Queue<double> zoomLengthRatio = new Queue<double>();
    private readonly FrameworkElement associatedObject;
    private readonly IDigitalPtzService digitalPtzService;
    private readonly Dictionary<int, TouchDevice> activeTouchDevices = new Dictionary<int, TouchDevice>();
    private double touchPointDisplacementLength;
    private Point lastDragPosition;
    private bool isDragging;
    private bool isZooming;
    private DateTime touchDownTime;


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


    private void OnTouchUp(object? sender, TouchEventArgs e)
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

        if (!activeTouchDevices.ContainsKey(e.TouchDevice.Id))
        {
            return;
        }

        activeTouchDevices.Remove(e.TouchDevice.Id);
        associatedObject.ReleaseTouchCapture(e.TouchDevice);

        if (isDragging || isZooming)
        {
            // When one finger stays down after a pinch, dragging continues from that finger's
            // position so the view does not jump.
            if (activeTouchDevices.Count == 1)
            {
                lastDragPosition = associatedObject.ConvertToAbsolutePosition(activeTouchDevices.Last().Value.GetTouchPoint(associatedObject).Position);
            }
            else
            {
                isDragging = false;
                isZooming = false;
                zoomLengthRatio.Clear();
                // Every finger is up, so the gesture state is reset and the view snaps back into
                // the video if needed.
                digitalPtzService.ClampZoom(associatedObject);
            }

            return;
        }

        if (DateTime.Now - touchDownTime > TimeSpan.FromMilliseconds(500))   // Probably a drag operation
        {
            return;
        }

        var p = e.GetTouchPoint(associatedObject).Position;
        // Without enforce, the tap is ignored while the view is not zoomed or an animation runs.
        digitalPtzService.MoveTo(associatedObject, p, ZoomTranslation.BellCurve);
    }


    private void OnTouchDown(object? sender, TouchEventArgs e)
    {
        // A third finger is ignored while two are already tracked.
        if (!IsEnabled || activeTouchDevices.Count > 1)
        {
            return;
        }

        touchDownTime = DateTime.Now;
        activeTouchDevices[e.TouchDevice.Id] = e.TouchDevice;
        associatedObject.CaptureTouch(e.TouchDevice);
        if (activeTouchDevices.Count == 1)
        {
            lastDragPosition = associatedObject.ConvertToAbsolutePosition(e.GetTouchPoint(associatedObject).Position);
        }
        else
        {
            var activeTouchDevicesList = activeTouchDevices.ToList();
            var p1 = activeTouchDevicesList[0].Value.GetTouchPoint(associatedObject).Position;
            var p2 = activeTouchDevicesList[1].Value.GetTouchPoint(associatedObject).Position;
            var p12 = new Vector(p2.X - p1.X, p2.Y - p1.Y);
            // With two fingers, the drag point becomes their midpoint and their distance becomes
            // the pinch baseline.
            lastDragPosition = Vector.Multiply(0.5, p12) + p1;
            touchPointDisplacementLength = p12.Length;
        }
    }


    private void OnTouchMove(object? sender, TouchEventArgs e)
    {
        if (!IsEnabled || !activeTouchDevices.ContainsKey(e.TouchDevice.Id))
        {
            return;
        }

        if (activeTouchDevices.Count < 1)
        {
            return;
        }

        var tp = associatedObject.ConvertToAbsolutePosition(e.GetTouchPoint(associatedObject).Position);
        if (activeTouchDevices.Count > 1)
        {
            var activeTouchDevicesList = activeTouchDevices.ToList();
            var p1 = activeTouchDevicesList[0].Value.GetTouchPoint(associatedObject).Position;
            var p2 = activeTouchDevicesList[1].Value.GetTouchPoint(associatedObject).Position;
            var p12 = new Vector(p2.X - p1.X, p2.Y - p1.Y);
            var newTouchPointDisplacementLength = new Vector(p2.X - p1.X, p2.Y - p1.Y).Length;

            var delta = newTouchPointDisplacementLength - touchPointDisplacementLength;
            // The baseline changes only once zooming has started, so small changes build up until
            // they cross the dead zone: a baseline of 200 and a distance of 220 give delta 20 and
            // ratio 1.1.
            var newZoomLengthRatio = newTouchPointDisplacementLength / touchPointDisplacementLength;
            this.zoomLengthRatio.Enqueue(newZoomLengthRatio);
            if (this.zoomLengthRatio.Count() > ZoomLengthRatioSampleCount)
            {
                this.zoomLengthRatio.Dequeue();
            }

            if (Math.Abs(delta) > ZoomDeadZoneSize)
            {
                isZooming = true;
            }

            tp = Vector.Multiply(0.5, p12) + p1;
            if (isZooming)
            {
                touchPointDisplacementLength = newTouchPointDisplacementLength;
                digitalPtzService.ZoomLinear(associatedObject, lastDragPosition, this.zoomLengthRatio.Average());
            }
        }

        // The vector points from the current touch point back to the last one and is passed to
        // Move in that direction.
        var movement = new Vector(lastDragPosition.X - tp.X, lastDragPosition.Y - tp.Y);
        if (movement.Length > ZoomDeadZoneSize)
        {
            isDragging = true;
        }

        if (isDragging)
        {
            lastDragPosition = tp;
            digitalPtzService.Move(movement, associatedObject);
        }

        e.Handled = true;
    }
}
