/*
 * Lets the user reshape a map icon's coverage area with the mouse: dragging turns and stretches
 * it, and the wheel widens or narrows it. A left press directly on a CoverageArea inside a
 * ListBoxItem records the pointer's angle and distance from the centre of that item's Ellipse,
 * plus the item's current rotation and outer radius. Later mouse moves apply the change in angle
 * and distance relative to those recorded values. A left release clears the drag target, which
 * turns the move and wheel handlers into no-ops. Each edit is written only when the item's view
 * belongs to a MapViewModel in edit mode and has a MapLayoutItem.
 */
namespace Client.Views.Add.Map.Private.Behaviors;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Views.Data;
using Client.Views.Map;

internal class CoverageAreaBehavior : BehaviorBase<FrameworkElement>
{
    /// <summary>
    /// Pointer position at the press, relative to the Ellipse in the pressed list box item.
    /// </summary>
    private Point initialMousePosition;

    private CoverageArea? coverageArea;

    private ListBoxItem? listBoxItem;

    /// <summary>
    /// Angle and distance of the press point from the ellipse centre; mouse moves measure their
    /// change against these.
    /// </summary>
    private double initialRotation;

    /// <summary>
    /// Rotation and outer radius of the coverage area at the press; the drag adds the pointer's
    /// change to these.
    /// </summary>
    private double startRotation;

    private double initialLength;

    private double startLength;

    protected override void Initialize()
    {
        base.Initialize();
        this.AssociatedObject.MouseMove += this.OnMouseMove;
        // Preview (tunnelling) events reach this element before its children can handle the press,
        // wheel or release.
        this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
        this.AssociatedObject.PreviewMouseLeftButtonUp += this.OnMouseLeftButtonUp;
        this.AssociatedObject.PreviewMouseWheel += this.OnMouseWheel;
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();
        this.AssociatedObject.MouseMove -= this.OnMouseMove;
        this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
        this.AssociatedObject.PreviewMouseLeftButtonUp -= this.OnMouseLeftButtonUp;
        this.AssociatedObject.PreviewMouseWheel -= this.OnMouseWheel;
    }

    private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // A null coverageArea ends the drag, because the move and wheel handlers return early
        // while it is null.
        this.coverageArea = null;
        if (this.AssociatedObject.IsMouseCaptured)
        {
            this.AssociatedObject.ReleaseMouseCapture();
        }
    }

    private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Only a single click starts a drag, so a double click records nothing.
        if (e.ClickCount != 1)
        {
            return;
        }

        // The press must land directly on a CoverageArea that sits in a ListBoxItem; otherwise the
        // stored state is left unchanged.
        if (e.OriginalSource is not Visual visual || visual is not CoverageArea coverageArea || DataBindingHelper.FindParent<ListBoxItem>(visual) is not ListBoxItem listBoxItem)
        {
            return;
        }

        this.coverageArea = coverageArea;
        this.listBoxItem = listBoxItem;

        // The item's Ellipse is the reference frame, and offsets from its centre give the angle
        // and distance.
        Ellipse ellipse = DataBindingHelper.FindChild<Ellipse>(this.listBoxItem)!;
        this.initialMousePosition = e.GetPosition(ellipse);
        this.initialRotation = GetRotation(this.initialMousePosition.X - ellipse.ActualWidth / 2, this.initialMousePosition.Y - ellipse.ActualHeight / 2);
        this.initialLength = GetLength(this.initialMousePosition.X - ellipse.ActualWidth / 2, this.initialMousePosition.Y - ellipse.ActualHeight / 2);

        if (this.listBoxItem.DataContext is MapItemViewBase mapItemViewBase &&
            mapItemViewBase.Parent is MapViewModel mapViewModel &&
            mapViewModel.IsEditMode &&
            mapItemViewBase.LayoutItem is MapLayoutItem mapLayoutItem)
        {
            // C# % keeps the sign, so a stored 370 becomes 10 and -30 stays -30.
            this.startRotation = mapLayoutItem.IconParameters!.CoverageAreaRotation % 360;
            this.startLength = this.coverageArea!.OuterRadius;
        }
    }

    private void OnMouseWheel(object sender, MouseWheelEventArgs e)
    {
        if (this.coverageArea == null || this.listBoxItem == null)
        {
            return;
        }

        // Marking the wheel event handled keeps it from reaching other handlers, such as a
        // scrolling container, while a coverage area is pressed.
        e.Handled = true;

        if (!this.AssociatedObject.IsMouseCaptured)
        {
            this.AssociatedObject.CaptureMouse();
        }

        // Ctrl gives fine steps and Shift coarse ones; any other modifier combination falls back
        // to 0.1.
        double step = 0.1;
        switch (Keyboard.Modifiers)
        {
            case ModifierKeys.Control:
                step = 0.01;
                break;
            case ModifierKeys.Shift:
                step = 0.2;
                break;
        }

        if (this.listBoxItem.DataContext is MapItemViewBase mapItemViewBase &&
            mapItemViewBase.Parent is MapViewModel mapViewModel &&
            mapViewModel.IsEditMode &&
            mapItemViewBase.LayoutItem is MapLayoutItem mapLayoutItem)
        {
            // For a wheel notch of Delta 120, the default step adds ceil(12) = 12 degrees. With
            // Ctrl, +120 adds ceil(1.2) = 2 and -120 adds ceil(-1.2) = -1. The width is then
            // clamped to 1..360.
            mapLayoutItem.IconParameters!.CoverageAreaWidth = Math.Max(1, Math.Min(360, mapLayoutItem.IconParameters.CoverageAreaWidth + (int)Math.Ceiling(step * e.Delta)));
        }
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (this.coverageArea == null || this.listBoxItem == null)
        {
            return;
        }

        // Capturing the mouse keeps move events coming after the pointer leaves the element, until
        // the button release frees it.
        if (!this.AssociatedObject.IsMouseCaptured)
        {
            this.AssociatedObject.CaptureMouse();
        }

        Ellipse ellipse = DataBindingHelper.FindChild<Ellipse>(this.listBoxItem, null)!;
        Point position = e.GetPosition(ellipse);
        double rotation = GetRotation(position.X - ellipse.ActualWidth / 2, position.Y - ellipse.ActualHeight / 2);
        double length = GetLength(position.X - ellipse.ActualWidth / 2, position.Y - ellipse.ActualHeight / 2);
        if (this.listBoxItem.DataContext is MapItemViewBase mapItemViewBase &&
            mapItemViewBase.Parent is MapViewModel mapViewModel &&
            mapViewModel.IsEditMode &&
            mapItemViewBase.LayoutItem is MapLayoutItem mapLayoutItem)
        {
            // The rotation follows the pointer's turn: starting at 100 and dragging from 30° to
            // 50° gives 100 + 50 - 30 = 120.
            mapLayoutItem.IconParameters!.CoverageAreaRotation = (this.startRotation + rotation - this.initialRotation) % 360;
            // The range is the new pixel radius as a fraction of the list box height. For example,
            // start 50 + now 60 - press 40 = 70 px, and 70 / 700 px = 0.1; the result is then
            // clamped to 0..1.
            double range = (this.startLength + length - this.initialLength) / DataBindingHelper.FindParent<ListBox>(this.listBoxItem)!.ActualHeight;
            mapLayoutItem.IconParameters.CoverageAreaRange = Math.Max(0, Math.Min(1, range));
        }
    }

    private static double GetLength(double x, double y) => Math.Sqrt(x * x + y * y);

    /// <summary>
    /// Returns degrees clockwise from straight up in screen coordinates (y grows downward), in the
    /// range (-180, 180]. For example, (3,-3) gives 45, (3,3) gives 45 + 90 = 135, (0,1) gives 180
    /// and (-1,0) gives -90. At the exact centre the length is 0, so Asin gets 0/0 and returns NaN.
    /// </summary>
    private static double GetRotation(double x, double y)
    {
        double angle;
        // Above the centre, the angle from vertical is asin(|x|/length), signed by the side of x.
        if (y < 0)
        {
            double absX = Math.Abs(x);
            double absY = Math.Abs(y);
            double length = GetLength(absX, absY);
            angle = Math.Asin(absX / length);
            if (x >= 0)
            {
                angle = angle * 180 / Math.PI;
            }
            else
            {
                angle = -angle * 180 / Math.PI;
            }
        }
        else
        {
            double absY = Math.Abs(y);
            double length = GetLength(Math.Abs(x), absY);
            // At or below the centre, the angle is measured from horizontal and shifted by ±90 to
            // stay relative to up.
            angle = Math.Asin(absY / length);
            if (x >= 0)
            {
                angle = (angle * 180 / Math.PI) + 90;
            }
            else
            {
                angle = -(angle * 180 / Math.PI) - 90;
            }
        }

        return angle % 360;
    }
}
