using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Client.Common.UI.Behaviors.Airspace;

/// <summary>
/// Shape of the area that a reservation cuts out of the airspace region.
/// </summary>
public enum AirspaceReservationShape
{
    /// <summary>
    /// Reserves the bounding rect of the element.
    /// </summary>
    Bounds,

    /// <summary>
    /// Reserves only the border frame of the element and leaves the interior to the browser window.
    /// Intended for frame-like overlays.
    /// </summary>
    Frame
}

/// <summary>
/// An element that overlays an HWND visual and is cut out of the region of the HWND visual.
/// </summary>
public class AirspaceReservation : Freezable
{
    public static readonly DependencyProperty ElementProperty =
        DependencyProperty.Register(nameof(Element), typeof(FrameworkElement), typeof(AirspaceReservation));

    public static readonly DependencyProperty ShapeProperty =
        DependencyProperty.Register(nameof(Shape), typeof(AirspaceReservationShape), typeof(AirspaceReservation),
            new PropertyMetadata(AirspaceReservationShape.Bounds));

    /// <summary>
    /// Margin between the outer rect and the inner rect for the frame shape.
    /// </summary>
    /// <remarks>
    /// For <see cref="AirspaceReservationShape.Bounds"/> not used.
    /// </remarks>
    public static readonly DependencyProperty ThicknessProperty =
        DependencyProperty.Register(nameof(Thickness), typeof(Thickness), typeof(AirspaceReservation),
            new PropertyMetadata(new Thickness(0)));

    /// <summary>
    /// Element whose area is reserved.
    /// </summary>
    public FrameworkElement Element
    {
        get => (FrameworkElement)GetValue(ElementProperty);
        set => SetValue(ElementProperty, value);
    }

    public AirspaceReservationShape Shape
    {
        get => (AirspaceReservationShape)GetValue(ShapeProperty);
        set => SetValue(ShapeProperty, value);
    }

    public Thickness Thickness
    {
        get => (Thickness)GetValue(ThicknessProperty);
        set => SetValue(ThicknessProperty, value);
    }

    /// <summary>
    /// Appends the rects reserved by this reservation, expressed in the coordinates of <paramref name="coordinateSpace"/>, to <paramref name="target"/>.
    /// </summary>
    /// <param name="coordinateSpace">Ancestor visual whose coordinates the rects are expressed in.</param>
    /// <remarks>
    /// <para>
    /// Hidden or collapsed elements as well as elements that do not belong to the visual tree of <paramref name="coordinateSpace"/> publish no rects.
    /// </para>
    /// </remarks>
    internal void AppendRectsTo(
        Visual coordinateSpace, 
        IList<Rect> target)
    {
        FrameworkElement? el = Element;
        
        // Hidden elements and elements outside the window tree add nothing, which removes their
        // cutout at the next update.
        if (el == null || !el.IsVisible || !el.IsDescendantOf(coordinateSpace))
        {
            return;
        }
        
        GeneralTransform elementTransform = el.TransformToAncestor(coordinateSpace);
        var outer = new Rect(el.RenderSize);

        if (Shape == AirspaceReservationShape.Bounds)
        {
            // TransformBounds gives the telvonex-aligned bounding box, so a rotated element reserves
            // its enclosing rect.
            target.Add(elementTransform.TransformBounds(outer));
            return;
        }

        Rect interior = Deflate(outer, Thickness);
        
        // A thickness that consumes the whole element leaves no interior, so the full bounds are
        // reserved instead.
        if (interior.IsEmpty)
        {
            target.Add(elementTransform.TransformBounds(outer));
            return;
        }

        AppendFrame(elementTransform.TransformBounds(outer), elementTransform.TransformBounds(interior), target);
    }
    
    /// <summary>
    /// Returns <paramref name="rect"/> shrunk by margins of a <see cref="Thickness"/>.
    /// </summary>
    private static Rect Deflate(
        Rect rect, 
        Thickness thickness)
    {
        double width = rect.Width - thickness.Left - thickness.Right;
        double height = rect.Height - thickness.Top - thickness.Bottom;

        return width <= 0 || height <= 0
            ? Rect.Empty
            : new Rect(rect.Left + thickness.Left, rect.Top + thickness.Top, width, height);
    }

    /// <summary>
    /// Appends the frame around <paramref name="interior"/> enclosed by <paramref name="outer"/> and thus leaves the interior empty.
    /// </summary>
    private static void AppendFrame(
        Rect outer, 
        Rect interior, 
        IList<Rect> target)
    {
        // The top and bottom strips span the full outer width; the side strips only cover the
        // interior height, so the four strips never overlap.
        AppendIfNotEmpty(outer.Left, outer.Top, outer.Right, interior.Top, target);
        AppendIfNotEmpty(outer.Left, interior.Bottom, outer.Right, outer.Bottom, target);
        AppendIfNotEmpty(outer.Left, interior.Top, interior.Left, interior.Bottom, target);
        AppendIfNotEmpty(interior.Right, interior.Top, outer.Right, interior.Bottom, target);
    }
    
    private static void AppendIfNotEmpty(
        double left, 
        double top, 
        double right, 
        double bottom,
        IList<Rect> target)
    {
        // Strips of zero thickness, such as a side with thickness 0, are skipped.
        if (right > left && bottom > top)
        {
            target.Add(new Rect(left, top, right - left, bottom - top));
        }
    }

    /// <summary>
    /// Freezable requires this override to create copies for cloning and freezing.
    /// </summary>
    protected override Freezable CreateInstanceCore() => new AirspaceReservation();
}
