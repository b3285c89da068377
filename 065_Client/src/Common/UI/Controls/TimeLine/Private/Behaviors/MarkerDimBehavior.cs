using System;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.TimeLine.Private.Behaviors;

/// <summary>
/// Behavior adjusting size of a rectangle to dim behind of the timeline marker having focus.
/// </summary>
internal class MarkerDimBehavior : BehaviorBase<FrameworkElement>
{
    private static readonly DependencyProperty FirstPositionProperty = DependencyProperty.Register(
        nameof(FirstPosition), typeof(double), typeof(MarkerDimBehavior),
        new FrameworkPropertyMetadata(UpdateSize));

    private static readonly DependencyProperty SecondPositionProperty = DependencyProperty.Register(
        nameof(SecondPosition), typeof(double), typeof(MarkerDimBehavior),
        new FrameworkPropertyMetadata(UpdateSize));

    private static readonly DependencyProperty CanvasWidthProperty = DependencyProperty.Register(
        nameof(CanvasWidth), typeof(double), typeof(MarkerDimBehavior),
        new FrameworkPropertyMetadata(UpdateSize));

    private static readonly DependencyProperty TimelineMarkWidthProperty = DependencyProperty.Register(
        nameof(TimelineMarkWidth), typeof(double), typeof(MarkerDimBehavior),
        new FrameworkPropertyMetadata(UpdateSize));

    /// <summary>
    /// Position of the first, possibly the left, start marker on timeline.
    /// </summary>
    public double FirstPosition
    {
        get => (double)GetValue(FirstPositionProperty);
        set => SetValue(FirstPositionProperty, value);
    }

    /// <summary>
    /// Position of the second, possibly the right, start marker on timeline.
    /// </summary>
    public double SecondPosition
    {
        get => (double)GetValue(SecondPositionProperty);
        set => SetValue(SecondPositionProperty, value);
    }

    /// <summary>
    /// Visible width of the canvas.
    /// </summary>
    public double CanvasWidth
    {
        get => (double)GetValue(CanvasWidthProperty);
        set => SetValue(CanvasWidthProperty, value);
    }

    /// <summary>
    /// Width of the timeline marker having focus.
    /// </summary>
    public double TimelineMarkWidth
    {
        get => (double)GetValue(TimelineMarkWidthProperty);
        set => SetValue(TimelineMarkWidthProperty, value);
    }

    /// <summary>
    /// Determine whether the marker having focus is the left- or right-most marker.
    /// </summary>
    public bool IsRight { get; set; }

    protected override void Initialize()
    {
        base.Initialize();

        AssociatedObject.Loaded += OnLoaded;

        // Loaded does not fire again for an element that is already loaded, so a late attach
        // updates at once.
        if (AssociatedObject.IsLoaded)
        {
            OnLoaded(this, new RoutedEventArgs());
        }
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();

        AssociatedObject.Loaded -= OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        UpdateSize();
    }

    /// <summary>
    /// Update the size of the rectangle.
    /// </summary>
    private void UpdateSize()
    {
        // There is no canvas width check here. With CanvasWidth 0, the left dim clamps to width 0.
        if (AssociatedObject?.IsLoaded != true)
        {
            return;
        }

        // IsRight is a plain property, so changing it alone does not re-run this. Only a change to
        // a registered property or Loaded does.
        if (IsRight == false)
        {
            var left = FirstPosition <= SecondPosition ? FirstPosition : SecondPosition;

            Canvas.SetLeft(AssociatedObject, 0);
            // Covers from the canvas start to the end of the left-most marker, e.g. left 50, mark
            // 8 gives width 58, capped at CanvasWidth.
            AssociatedObject.Width = Math.Min(Math.Max(left + TimelineMarkWidth, 0.0), CanvasWidth);
            return;
        }
        else
        {
            // The right dim starts at the right-most marker and runs to the canvas end.
            var right = FirstPosition >= SecondPosition ? FirstPosition : SecondPosition;

            // Add an extra pixel to the dim of the right-most marker to make the line of the marker visible
            Canvas.SetLeft(AssociatedObject, Math.Min(Math.Max(right, 1.0), CanvasWidth));
            // Uses the unclamped position, e.g. right 300, canvas 400 gives width 101. A marker
            // past the canvas gives width 0.
            AssociatedObject.Width = Math.Max(CanvasWidth - right + 1, 0.0);
        }
    }

    private static void UpdateSize(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
        (o as MarkerDimBehavior)?.UpdateSize();
    }
}
