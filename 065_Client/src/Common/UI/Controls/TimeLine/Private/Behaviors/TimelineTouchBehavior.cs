using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.TimeLine.Private.Behaviors;

/// <summary>
/// Behavior for controlling the touch interactions on the timeline.
/// </summary>
internal class TimelineTouchBehavior : BehaviorBase<FrameworkElement>
{
    private const double ZoomDeadZoneSize = 5;   // The distance in pixels the touch points has to move before zooming, to filter out very slight unintentional movements.
    private const int ZoomLengthRatioSampleCount = 10;  // Number of samples to contain in the queue for averaging.

    private static readonly DependencyProperty ZoomFactorProperty = DependencyProperty.Register(
        nameof(ZoomFactor), typeof(int), typeof(TimelineTouchBehavior),
        new FrameworkPropertyMetadata
        {
            BindsTwoWayByDefault = true
        });

    private static readonly DependencyProperty IsZoomingProperty = DependencyProperty.Register(
        nameof(IsZooming), typeof(bool), typeof(TimelineTouchBehavior),
        new FrameworkPropertyMetadata
        {
            BindsTwoWayByDefault = true
        });

    /// <summary>
    /// Sliding window of the latest per-move ratios. Their average smooths out finger jitter.
    /// </summary>
    private readonly Queue<double> zoomLengthRatio = new();

    private double touchPointDisplacementLength;
    /// <summary>
    /// Keeps the fractional zoom so small ratios accumulate across moves. Rebuilding from the
    /// truncated ZoomFactor would lose them.
    /// </summary>
    private double realZoomFactor;

    /// <summary>
    /// The current zoom factor.
    /// </summary>
    public int ZoomFactor
    {
        get => (int)GetValue(ZoomFactorProperty);
        set => SetValue(ZoomFactorProperty, value);
    }

    /// <summary>
    /// Whether the zoom mode is currently being active.
    /// </summary>
    public bool IsZooming
    {
        get => (bool)GetValue(IsZoomingProperty);
        set => SetValue(IsZoomingProperty, value);
    }

    protected override void Initialize()
    {
        AssociatedObject.TouchUp += OnTouchUp;
        AssociatedObject.TouchDown += OnTouchDown;
        AssociatedObject.PreviewTouchMove += OnPreviewTouchMove;
    }

    protected override void Uninitialize()
    {
        AssociatedObject.TouchUp -= OnTouchUp;
        AssociatedObject.TouchDown -= OnTouchDown;
        AssociatedObject.PreviewTouchMove -= OnPreviewTouchMove;
    }

    /// <summary>
    /// Used to reset everything as zoom mode being active.
    /// </summary>
    private void OnTouchUp(object sender, TouchEventArgs e)
    {
        // Capture is released for every lifted finger, even when no zoom happened.
        AssociatedObject.ReleaseTouchCapture(e.TouchDevice);
        // Lifting any finger ends the zoom and empties the ratio window.
        if (IsZooming == false)
        {
            return;
        }

        IsZooming = false;
        zoomLengthRatio.Clear();
    }

    /// <summary>
    /// To keep track of touchpoints for performing a zoom.
    /// </summary>
    private void OnTouchDown(object sender, TouchEventArgs e)
    {
        // Only two touches are tracked. A third finger is not captured.
        if (AssociatedObject.TouchesCaptured.Count() > 1)
        {
            return;
        }

        AssociatedObject.CaptureTouch(e.TouchDevice);
        // A single finger gives no distance to measure yet.
        if (AssociatedObject.TouchesCaptured.Count() == 1)
        {
            return;
        }

        var touchPoints = AssociatedObject.TouchesCaptured.ToList();
        var first = touchPoints.ElementAt(0).GetTouchPoint(AssociatedObject).Position;
        var second = touchPoints.ElementAt(1).GetTouchPoint(AssociatedObject).Position;
        // Only the horizontal spacing counts. Vertical finger movement does not change the zoom.
        touchPointDisplacementLength = Math.Abs(second.X - first.X);
        // The zoom starts from the currently bound factor.
        realZoomFactor = ZoomFactor;
    }

    /// <summary>
    /// Perform zoom.
    /// </summary>
    private void OnPreviewTouchMove(object sender, TouchEventArgs e)
    {
        // Moves from touch devices this element did not capture are ignored.
        if (AssociatedObject.TouchesCaptured.Contains(e.TouchDevice) == false)
        {
            return;
        }

        if (AssociatedObject.TouchesCaptured.Count() <= 1)
        {
            return;
        }

        var touchPoints = AssociatedObject.TouchesCaptured.ToList();
        var first = touchPoints.ElementAt(0).GetTouchPoint(AssociatedObject).Position;
        var second = touchPoints.ElementAt(1).GetTouchPoint(AssociatedObject).Position;
        var currentTouchPointDisplacementLength = Math.Abs(second.X - first.X);
        // A zero spacing gives no ratio to measure against, so it becomes the new baseline.
        if (touchPointDisplacementLength == 0)
        {
            touchPointDisplacementLength = currentTouchPointDisplacementLength;
            return;
        }

        var displacementLengthDifference = currentTouchPointDisplacementLength - touchPointDisplacementLength;
        // Above 1 when the fingers spread, below 1 when they pinch, e.g. 100 to 120 gives 1.2.
        var currentZoomLengthRatio = currentTouchPointDisplacementLength / touchPointDisplacementLength;
        zoomLengthRatio.Enqueue(currentZoomLengthRatio);

        if (zoomLengthRatio.Count() > ZoomLengthRatioSampleCount)
        {
            zoomLengthRatio.Dequeue();
        }

        // Once the spacing changes by more than the dead zone, zooming stays on until a finger
        // lifts.
        if (Math.Abs(displacementLengthDifference) > ZoomDeadZoneSize)
        {
            IsZooming = true;
        }

        if (IsZooming == false)
        {
            return;
        }

        // Exchange out current touch point for new ones.
        touchPointDisplacementLength = currentTouchPointDisplacementLength;
        // Each move multiplies by the averaged ratio and clamps to the helper's range, e.g. 800 ×
        // 1.05 = 840.
        realZoomFactor = Math.Min(Math.Max(TimelineHelper.MinZoomFactor, realZoomFactor * zoomLengthRatio.Average()),
            TimelineHelper.MaxZoomFactor);
        // Truncates toward zero, while realZoomFactor keeps the fraction.
        ZoomFactor = (int)realZoomFactor;
    }
}
