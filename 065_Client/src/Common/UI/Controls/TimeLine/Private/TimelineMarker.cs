using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.Core.Logging;

namespace Client.Common.UI.Controls.TimeLine.Private;

/// <summary>
/// A marker placed on a Canvas, positioned from its time relative to the centre of the visible
/// timeline.
/// </summary>
internal class TimelineMarker : Control
{
    public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
        "Position", typeof(DateTime?), typeof(TimelineMarker),
        new FrameworkPropertyMetadata(UpdatePosition)
    );

    /// <summary>
    /// This is compared against this marker's Canvas.Left, so it uses the same canvas coordinates.
    /// </summary>
    public static readonly DependencyProperty OtherTimelineMarkerPositionProperty = DependencyProperty.Register(
        "OtherTimelineMarkerPosition", typeof(double), typeof(TimelineMarker), new FrameworkPropertyMetadata(UpdatePosition)
    );

    public static readonly DependencyProperty TimelinePositionProperty = DependencyProperty.Register(
        "TimelinePosition", typeof(DateTime), typeof(TimelineMarker), new FrameworkPropertyMetadata(UpdatePosition)
    );

    public static readonly DependencyProperty ZoomFactorProperty = DependencyProperty.Register(
        "ZoomFactor", typeof(int), typeof(TimelineMarker), new FrameworkPropertyMetadata(UpdatePosition)
    );

    public static readonly DependencyProperty TimelineWidthProperty = DependencyProperty.Register(
        "TimelineWidth", typeof(double), typeof(TimelineMarker), new FrameworkPropertyMetadata(UpdatePosition)
    );

    public static readonly DependencyProperty TimelineMarginProperty = DependencyProperty.Register(
        "TimelineMargin", typeof(Thickness), typeof(TimelineMarker), new FrameworkPropertyMetadata(UpdatePosition)
    );

    public static readonly DependencyProperty IsScrubbingProperty = DependencyProperty.Register(
        "IsScrubbing", typeof(bool), typeof(TimelineMarker)
    );

    private Point initialPosition;
    private bool isLeftMarker;

    static TimelineMarker()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
            typeof(TimelineMarker),
            new FrameworkPropertyMetadata(typeof(TimelineMarker))
        );
    }

    public DateTime? Position
    {
        get => (DateTime?)GetValue(PositionProperty);
        set => SetValue(PositionProperty, value);
    }

    public double OtherTimelineMarkerPosition
    {
        get => (double)GetValue(OtherTimelineMarkerPositionProperty);
        set => SetValue(OtherTimelineMarkerPositionProperty, value);
    }

    public DateTime TimelinePosition
    {
        get => (DateTime)GetValue(TimelinePositionProperty);
        set => SetValue(TimelinePositionProperty, value);
    }

    public int ZoomFactor
    {
        get => (int)GetValue(ZoomFactorProperty);
        set => SetValue(ZoomFactorProperty, value);
    }

    public double TimelineWidth
    {
        get => (double)GetValue(TimelineWidthProperty);
        set => SetValue(TimelineWidthProperty, value);
    }

    public Thickness TimelineMargin
    {
        get => (Thickness)GetValue(TimelineMarginProperty);
        set => SetValue(TimelineMarginProperty, value);
    }

    public bool IsScrubbing
    {
        get => (bool)GetValue(IsScrubbingProperty);
        set => SetValue(IsScrubbingProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        Loaded += (sender, args) => UpdatePosition();
        SizeChanged += (sender, args) => UpdatePosition();
        IsVisibleChanged += (sender, args) => UpdatePosition();
    }

    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseLeftButtonDown(e);

        // Double clicks are ignored, and before loading there is no parent to measure the click
        // against.
        if (e.ClickCount != 1 || !IsLoaded)
        {
            return;
        }

        e.Handled = true;

        // Identify if we have pressed the left or right marker
        isLeftMarker = Canvas.GetLeft(this) < OtherTimelineMarkerPosition;

        // Determine the location we've clicked and keep track of it until we release again
        initialPosition = e.GetPosition((IInputElement)Parent);

        // Capture the mouse to keep track of the mouse movement
        CaptureMouse();
    }

    protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseLeftButtonUp(e);

        // Once capture is released, later moves return early in OnPreviewMouseMove until the next
        // press captures again.
        ReleaseMouseCapture();
        IsScrubbing = false;

        e.Handled = true;
    }

    protected override void OnPreviewMouseMove(MouseEventArgs e)
    {
        base.OnPreviewMouseMove(e);

        if (!IsMouseCaptured)
        {
            return;
        }

        e.Handled = true;

        var currentPosition = e.GetPosition((IInputElement)Parent);

        // Position only starts to follow the mouse after a horizontal move of at least the system
        // drag distance, so a plain click never moves the marker.
        if (!IsScrubbing && Math.Abs(currentPosition.X - initialPosition.X) >= SystemParameters.MinimumHorizontalDragDistance)
        {
            IsScrubbing = true;
        }

        if (!IsScrubbing)
        {
            return;
        }

        var timelineHorizontalOffset = TimelineHelper.ToHorizontalOffset(TimelinePosition, TimelineWidth, ZoomFactor);
        var mousePosition = currentPosition.X + TimelineMargin.Left;
        // Mirrors the placement in UpdatePosition. With a 500 timeline offset, an 800 width, no
        // margin and the mouse at 300, the marker offset is 500 - (300 - 400) = 600, so dragging
        // right lowers the offset.
        var markerPosition = timelineHorizontalOffset - (mousePosition - TimelineWidth / 2.0);

        try
        {
            Position = TimelineHelper.ToDateTime(markerPosition, TimelineWidth, ZoomFactor);
        }
        catch (ArgumentOutOfRangeException)
        {
            // Might happen if you drag out really far
            Log.Info("Unable to calculate new timeline offset from dragging in the timeline, due to Datetime value too large");
            return;
        }

        // Makes commands re-check CanExecute against the new Position.
        CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// Placement depends on ActualWidth and Canvas.Left, which are only usable once the control is
    /// loaded.
    /// </summary>
    private void UpdatePosition()
    {
        if (!IsLoaded)
        {
            return;
        }

        if (!Position.HasValue)
        {
            // Assume the user don't want to see a timeline marker
            Canvas.SetLeft(this, -ActualWidth);
            return;
        }

        // Determine where we are - we might be on the left or the right hand side of the other timeline marker.
        // This will depend on the relative right/left position of both markers - plus any in-progress drag operations.
        var thisPosition = Canvas.GetLeft(this) + (isLeftMarker ? ActualWidth : 0);
        var otherPosition = OtherTimelineMarkerPosition + (!isLeftMarker ? ActualWidth : 0);
        // This is re-evaluated on every update, so the markers swap left and right roles when one
        // is dragged past the other.
        isLeftMarker = thisPosition < otherPosition;

        // Calculate offset to this, as it must be positioned relative to the timeline editor - which might have been scrolled
        var timelinePositionX = TimelineHelper.ToHorizontalOffset(TimelinePosition, TimelineWidth, ZoomFactor);

        // Calculate based off scrollable positions
        var markerPositionX = TimelineHelper.ToHorizontalOffset(Position.Value, TimelineWidth, ZoomFactor);

        // Translate to parent positions
        // Note: We need +1 on the right side to prevent rounding errors in the calculation
        var delta = timelinePositionX - (isLeftMarker ? ActualWidth : 0) - markerPositionX + 1 - TimelineMargin.Left;

        // Update marker position
        Canvas.SetLeft(this, TimelineWidth / 2.0 + delta);
    }

    /// <summary>
    /// Shared change callback for every registered property except IsScrubbing.
    /// </summary>
    private static void UpdatePosition(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
        (o as TimelineMarker)?.UpdatePosition();
    }
}
