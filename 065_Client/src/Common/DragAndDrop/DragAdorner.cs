using Telvonex.Core.Logging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Client.Common.DragAndDrop;

/// <summary>
///     Used in drag and drop opertions to show a visual overlayed on top of the cursor.
/// </summary>
/// <remarks>
///     An adorner is a transparent overlay that lies on top of a framework element.
/// </remarks>
public class DragAdorner : Adorner
{
    /// <summary>
    /// A fraction of Child's size, not pixels, as the transform math shows. (0.5, 0.5) centres the
    /// visual on the cursor. (0, 0) puts its top-left corner at the cursor.
    /// </summary>
    private Point adornerOrigin;
    /// <summary>
    /// The last point given to Update; the transform moves the visual there.
    /// </summary>
    private Point position;

    /// <summary>
    ///     Creates a new instance of DragAdorner
    /// </summary>
    /// <param name="adornedElement">
    ///     Framework element to which the adorner should be attached
    /// </param>
    /// <param name="adornerOrigin">
    ///     position of the pixel on the adorned element the cursor should align with
    /// </param>
    public DragAdorner(UIElement adornedElement, Point adornerOrigin)
        : base(adornedElement)
    {
        this.adornerOrigin = adornerOrigin;
    }

    /// <summary>
    /// A rectangle of the given size painted with the brush, its top-left corner placed by SetOffsets.
    /// </summary>
    public DragAdorner(UIElement adornedElement, Size size, Brush brush)
        : this(adornedElement, new Point(0, 0))
    {
        Child = new System.Windows.Shapes.Rectangle { Fill = brush, Width = size.Width, Height = size.Height, IsHitTestVisible = false };
    }

    public void SetOffsets(double left, double top)
    {
        Update(new Point(left, top));
    }

    /// <summary>
    ///     Framework element that represents the visual being moved with the cursor
    /// </summary>
    public FrameworkElement Child { get; set; }

    /// <summary>
    /// Child must be set before Attach. Arrange and GetDesiredTransform dereference it without a
    /// check.
    /// </summary>
    protected override int VisualChildrenCount => 1;

    /// <summary>
    ///     Adorner layer this adorner is attached to
    /// </summary>
    private AdornerLayer AdornerLayer
    {
        // Looked up on every use. GetAdornerLayer returns null when no ancestor supplies an
        // adorner layer, so Attach, Detach and Update need the element to be in such a tree.
        get { return AdornerLayer.GetAdornerLayer(AdornedElement); }
    }

    /// <summary>
    ///     Attaches the adorner to an adorner layer to display it
    /// </summary>
    public void Attach()
    {
        AdornerLayer.Add(this);
    }

    /// <summary>
    ///     Removes the adorner from an adorner layer to hide it
    /// </summary>
    public void Detach()
    {
        AdornerLayer.Remove(this);
    }

    /// <summary>
    ///     Updates the location of the adorner
    /// </summary>
    /// <param name="newPosition">new location for the adorner</param>
    /// <remarks>
    ///     Adorners can be invalidated during layout timeframe, so it is cached
    ///     off to be rendered after the AdornerLayer has been arranged
    /// </remarks>
    public void Update(Point newPosition)
    {
        position = newPosition;
        // The layer's Update makes it call GetDesiredTransform again so the new position is
        // applied. InvalidateMeasure runs measure again for Child.
        AdornerLayer.Update(AdornedElement);
        InvalidateMeasure();
    }

    /// <summary>
    ///     Positions the adorner at the desired location
    /// </summary>
    /// <param name="transform">The AdornerLayer's render transform</param>
    /// <returns>
    ///     General transform that the layer will apply to the Adorner
    /// </returns>
    public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
    {
        // Example: cursor (200, 300), child 100×40 and origin (0.5, 0.5) give a top-left corner of
        // (150, 280).
        double left = position.X - (Child.ActualWidth * adornerOrigin.X);
        double top = position.Y - (Child.ActualHeight * adornerOrigin.Y);

        var transformGroup = new GeneralTransformGroup();
        // The layer's base transform comes first, then the cursor offset.
        transformGroup.Children.Add(base.GetDesiredTransform(transform));
        transformGroup.Children.Add(new TranslateTransform(left, top));

        return transformGroup;
    }

    /// <summary>
    ///     Returns the visual child at the requested index
    /// </summary>
    /// <param name="index">index of the child to be retrieved</param>
    /// <returns>child visual</returns>
    /// <remarks>
    ///     This is overriden since the adorned element control template
    ///     may already be using the single VisualChild of the adorner
    /// </remarks>
    protected override Visual GetVisualChild(int index)
    {
        // The index is ignored because the count is always 1.
        return Child;
    }

    /// <summary>
    ///     Measures the child control
    /// </summary>
    /// <param name="constraint">control constraint</param>
    /// <returns>size of the adorner</returns>
    protected override Size MeasureOverride(Size constraint)
    {
        // A failing measure of the drag visual is logged and yields Size.Empty, so the exception
        // never leaves the layout pass.
        try
        {
            Child.Measure(constraint);
            return Child.DesiredSize;
        }
        catch (NullReferenceException e)
        {
            Log.Warn($"Measure override failed: {e}");
            return Size.Empty;
        }
        catch (ArgumentOutOfRangeException e)
        {
            Log.Warn($"Measure override failed: {e}");
            return Size.Empty;
        }
        catch (InvalidOperationException e)
        {
            Log.Warn($"Measure override failed: {e}");
            return Size.Empty;
        }
    }

    /// <summary>
    ///     Arranges the child control
    /// </summary>
    /// <param name="finalSize">size of the drag visual</param>
    /// <returns>size of the adorner</returns>
    protected override Size ArrangeOverride(Size finalSize)
    {
        // Child is arranged at (0, 0). Its on-screen position comes only from GetDesiredTransform.
        this.Child.Arrange(new Rect(new Point(0, 0), finalSize));
        return new Size(this.Child.ActualWidth, this.Child.ActualHeight);
    }
}
