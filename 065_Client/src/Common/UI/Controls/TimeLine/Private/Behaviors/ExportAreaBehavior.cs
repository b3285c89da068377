using System;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.TimeLine.Private.Behaviors;

/// <summary>
/// Behavior adjusting the behavior and position of a rectangle displaying the export area of selected recording, to
/// portray the beginning and the end of the export, as well as to not go over the limits of the canvas/timeline.
/// </summary>
internal class ExportAreaBehavior : BehaviorBase<FrameworkElement>
{
    /// <summary>
    /// Every registered property recomputes the rectangle through the static callback whenever its
    /// value changes.
    /// </summary>
    private static readonly DependencyProperty FirstPositionProperty = DependencyProperty.Register(
        nameof(FirstPosition), typeof(double), typeof(ExportAreaBehavior),
        new FrameworkPropertyMetadata(UpdateSize));

    private static readonly DependencyProperty SecondPositionProperty = DependencyProperty.Register(
        nameof(SecondPosition), typeof(double), typeof(ExportAreaBehavior),
        new FrameworkPropertyMetadata(UpdateSize));

    private static readonly DependencyProperty CanvasWidthProperty = DependencyProperty.Register(
        nameof(CanvasWidth), typeof(double), typeof(ExportAreaBehavior),
        new FrameworkPropertyMetadata(UpdateSize));

    private static readonly DependencyProperty TimelineMarkWidthProperty = DependencyProperty.Register(
        nameof(TimelineMarkWidth), typeof(double), typeof(ExportAreaBehavior),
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
    /// Width of the timeline start markers that the export area rectangle should go by.
    /// </summary>
    public double TimelineMarkWidth
    {
        get => (double)GetValue(TimelineMarkWidthProperty);
        set => SetValue(TimelineMarkWidthProperty, value);
    }

    protected override void Initialize()
    {
        base.Initialize();

        AssociatedObject.Loaded += OnLoaded;

        // Loaded does not fire again for an element that is already loaded, so the behavior sizes
        // the rectangle at once when attached late.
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
    /// Update the size of the rectangle based on the current positions of the markers and the size of the canvas.
    /// </summary>
    private void UpdateSize()
    {
        // Clamping needs a measured canvas width. Until the element is loaded and the width is
        // positive, the rectangle keeps its last layout.
        if (AssociatedObject?.IsLoaded != true ||
            CanvasWidth <= 0)
        {
            return;
        }

        // Find the left- and right-most marker and limit it to the canvas to ensure rectangle don't get outside it.
        var rectangleRight = SecondPosition >= FirstPosition ? SecondPosition : FirstPosition;
        // The left edge begins after the left-most marker's width, so the rectangle starts where
        // that marker ends. It is clamped to 0..CanvasWidth, whichever marker is first.
        var rectangleLeft =
            Math.Min(
                Math.Max((FirstPosition <= SecondPosition ? FirstPosition : SecondPosition) + TimelineMarkWidth, 0.0),
                CanvasWidth);
        rectangleRight = Math.Min(Math.Max(rectangleRight, 0.0), CanvasWidth);

        Canvas.SetLeft(AssociatedObject, rectangleLeft);
        Canvas.SetRight(AssociatedObject, rectangleRight);
        // Floors at 0 when the markers are closer than the marker width, e.g. left 100, mark 10,
        // right 105 gives left 110 and width 0.
        AssociatedObject.Width = Math.Max(rectangleRight - rectangleLeft, 0);
    }

    /// <summary>
    /// Routes property changes to the instance. It ignores objects of other types.
    /// </summary>
    private static void UpdateSize(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
        (o as ExportAreaBehavior)?.UpdateSize();
    }
}
