using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.TimeLine.Private.Behaviors;

/// <summary>
/// Behavior adjusting the position of a grid displaying the information about a marker of the timeline, such as
/// whether it is the start- or end point or what time time it points to.
/// </summary>
internal class MarkerInformationBehavior : BehaviorBase<FrameworkElement>
{
    private static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
        nameof(Position), typeof(double), typeof(MarkerInformationBehavior),
        new FrameworkPropertyMetadata(UpdatePosition));

    private static readonly DependencyProperty OtherMarkerProperty = DependencyProperty.Register(
        nameof(OtherMarker), typeof(FrameworkElement), typeof(MarkerInformationBehavior),
        new FrameworkPropertyMetadata(UpdatePosition));

    /// <summary>
    /// Position of the marker.
    /// </summary>
    public double Position
    {
        get => (double)GetValue(PositionProperty);
        set => SetValue(PositionProperty, value);
    }

    /// <summary>
    /// Other marker for adjusting z-index.
    /// </summary>
    public FrameworkElement OtherMarker
    {
        get => (FrameworkElement)GetValue(OtherMarkerProperty);
        set => SetValue(OtherMarkerProperty, value);
    }

    protected override void Initialize()
    {
        base.Initialize();

        AssociatedObject.Loaded += OnLoaded;
        // Centering depends on ActualWidth, so a size change must reposition the grid.
        AssociatedObject.SizeChanged += OnSizeChanged;

        if (AssociatedObject.IsLoaded)
        {
            OnLoaded(this, new RoutedEventArgs());
        }
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();

        AssociatedObject.Loaded -= OnLoaded;
        AssociatedObject.SizeChanged -= OnSizeChanged;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        UpdatePosition();
    }

    /// <summary>
    /// Update the position of the grid.
    /// </summary>
    private void UpdatePosition()
    {
        // A zero ActualHeight means the grid has not been laid out yet, so ActualWidth cannot be
        // used for centering. OtherMarker is needed for the z-order.
        if (AssociatedObject?.IsLoaded != true ||
            AssociatedObject.ActualHeight <= 0 ||
            OtherMarker == null)
        {
            return;
        }

        // Centers the grid on the marker, e.g. position 200, width 60 gives left 170.
        Canvas.SetLeft(AssociatedObject, Position - (AssociatedObject.ActualWidth / 2.0));
        // Each update puts this grid above the other one. Whichever marker information was
        // positioned last ends up on top.
        Panel.SetZIndex(AssociatedObject, 100);
        Panel.SetZIndex(OtherMarker, 99);
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        UpdatePosition();
    }

    private static void UpdatePosition(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
        (o as MarkerInformationBehavior)?.UpdatePosition();
    }
}
