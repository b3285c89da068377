/*
 * Lets the user drag ListBoxItem children across a MapCanvas, storing each item's position as a
 * fraction of the canvas size. Mouse handlers are attached when an item enters the visual tree and
 * detached when it leaves. A left press records the grab offset and captures the mouse. Moves made
 * while the item holds capture rewrite its canvas position, and the button release ends the
 * capture. The grab offset is a single field shared by all items.
 */
using Client.LiveView.Views.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
  public class DragCanvas : MapCanvas
  {
    private Point itemOffset;

    /// <summary>
    /// Positions are fractions of the canvas size, so any resize needs a new arrange pass to
    /// rescale the children.
    /// </summary>
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
      this.InvalidateArrange();
    }

    protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
    {
      base.OnVisualChildrenChanged(visualAdded, visualRemoved);
      if (visualAdded is ListBoxItem addedItem)
      {
        addedItem.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.OnChildPreviewMouseLeftButtonDown);
        addedItem.MouseMove += new MouseEventHandler(this.OnChildMouseMove);
        addedItem.MouseLeftButtonUp += new MouseButtonEventHandler(this.OnChildMouseLeftButtonUp);
      }
      if (!(visualRemoved is ListBoxItem removedItem))
        return;
      removedItem.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(this.OnChildPreviewMouseLeftButtonDown);
      removedItem.MouseMove -= new MouseEventHandler(this.OnChildMouseMove);
      removedItem.MouseLeftButtonUp -= new MouseButtonEventHandler(this.OnChildMouseLeftButtonUp);
    }

    private void OnChildPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      FrameworkElement item = (FrameworkElement) sender;
      Point alignmentPoint = MapCanvas.GetAlignmentPoint(item);
      Point position = e.GetPosition(item);
      // The offset runs from the pointer to the item's alignment point, so the item keeps the
      // grabbed spot under the pointer; e.g. alignment point (20,40) and a press at (15,10) give
      // (5,30).
      this.itemOffset = new Point(alignmentPoint.X - position.X, alignmentPoint.Y - position.Y);
      // The capture is queued instead of taken at once, so it runs after the current mouse-down
      // handling completes.
      this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new System.Action(() => item.CaptureMouse()));
    }

    private void OnChildMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      FrameworkElement frameworkElement = (FrameworkElement) sender;
      if (!frameworkElement.IsMouseCaptured)
        return;
      frameworkElement.ReleaseMouseCapture();
    }

    private void OnChildMouseMove(object sender, MouseEventArgs e)
    {
      FrameworkElement frameworkElement = (FrameworkElement) sender;
      if (!frameworkElement.IsMouseCaptured)
        return;
      // The pointer is read relative to the canvas, not the item, because the stored position is
      // relative to the canvas.
      this.UpdateCanvasPosition(frameworkElement, e.GetPosition(this));
    }

    private void UpdateCanvasPosition(FrameworkElement element, Point point)
    {
      Point itemPosition = new Point(point.X, point.Y);
      itemPosition.Offset(this.itemOffset.X, this.itemOffset.Y);
      // Example: a pointer at (310,110) with offset (-10,-10) on a 600x200 canvas gives (0.5,0.5);
      // results beyond 0..1 are clamped so the item stays inside the canvas.
      Point relativeCanvasPosition = new Point(itemPosition.X / this.ActualWidth, itemPosition.Y / this.ActualHeight);
      relativeCanvasPosition.X = System.Math.Max(0.0, System.Math.Min(1.0, relativeCanvasPosition.X));
      relativeCanvasPosition.Y = System.Math.Max(0.0, System.Math.Min(1.0, relativeCanvasPosition.Y));
      // SetCurrentValue keeps the item's binding of the position, so the dragged position reaches its view model.
      element.SetCurrentValue(MapCanvas.CanvasPositionProperty, relativeCanvasPosition);
      this.InvalidateArrange();
    }
  }
}
