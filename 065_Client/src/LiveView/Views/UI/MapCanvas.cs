using System.Windows;
using System.Windows.Controls;
using Client.Common.UI.UIHelpers;

namespace Client.LiveView.Views.UI
{
    /// <summary>
    /// Canvas that supports positioning children using CanvasPosition attached property
    /// The coordinates of the children are compensated based upon the according alignment points of the chilren.
    /// </summary>
    public class MapCanvas : Panel
    {
        /// <summary>Identifies the <see cref="CanvasPositionProperty"/>, the CanvasPosition <see cref="DependencyProperty"/>.</summary>
        public static readonly DependencyProperty CanvasPositionProperty =
            DependencyProperty.RegisterAttached("CanvasPosition", typeof(Point), typeof(MapCanvas), new FrameworkPropertyMetadata(CanvasPositionChanged));

        /// <summary>Gets the value of the CanvasPosition attached property from the specified object.</summary>
        /// <param name="dependencyObject">Object from which to retrieve the value of the CanvasPosition attached property.</param>
        public static Point GetCanvasPosition(DependencyObject dependencyObject)
        {
            return (Point)dependencyObject.GetValue(CanvasPositionProperty);
        }

        /// <summary>Sets the value of the CanvasPosition attached property on the specified object.</summary>
        /// <param name="dependencyObject">Object on which to set the value of the CanvasPosition attached property.</param>
        /// <param name="value">Value of the CanvasPosition attached property.</param>
        public static void SetCanvasPosition(DependencyObject dependencyObject, Point value)
        {
            dependencyObject.SetValue(CanvasPositionProperty, value);
        }

        /// <summary>
        /// Gets the alignment point used to compensate the coordinates of the items in the panel.
        /// </summary>
        /// <param name="element">Element This element's horizontal and vertical alignment is used to calcualte the actual alignment point.</param>
        /// <returns>Alignment point based upon HorizontalAlignment and VerticalAlignment</returns>
        protected static Point GetAlignmentPoint(FrameworkElement element)
        {
            // Stretch is treated like Center, so a stretched element is anchored at its middle.
            var horizontalAlignment = element.HorizontalAlignment;
            var verticalAlignment = element.VerticalAlignment;

            var height = element.ActualHeight;
            var width = element.ActualWidth;

            double x = 0;
            double y = 0;

            // Left and Top leave the offset at 0, anchoring at the element's top-left corner.
            if (horizontalAlignment == HorizontalAlignment.Center || horizontalAlignment == HorizontalAlignment.Stretch)
            {
                x = width / 2.0;
            }
            else if (horizontalAlignment == HorizontalAlignment.Right)
            {
                x = width;
            }

            if (verticalAlignment == VerticalAlignment.Center || verticalAlignment == VerticalAlignment.Stretch)
            {
                y = height / 2.0;
            }
            else if (verticalAlignment == VerticalAlignment.Bottom)
            {
                y = height;
            }

            return new Point(x, y);
        }

        /// <summary>
        /// Invalidates the ArrangeOverride when the render size changes.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // invalidate arrange when the render size changes.
            InvalidateArrange();
        }

        /// <summary> Called when the <see cref="VisualCollection"/> for this visual changes due to
        /// adding or removing child visuals.  This method fires
        /// the invalidation down the visual tree for derived classes
        /// overriding this method.</summary>
        /// <param name="visualAdded">UIElement that has been added to the collection.</param>
        /// <param name="visualRemoved">UIElement that has been removed from the collection.</param>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            // Only ListBoxItem children are watched for size changes, matching the items handled
            // in ArrangeOverride.
            ListBoxItem listBoxItem = visualAdded as ListBoxItem;
            if (listBoxItem != null)
            {
                // The alignment point depends on the child's actual size, so a size change must
                // re-run arrangement.
                listBoxItem.SizeChanged += this.OnChildSizeChanged;
            }


            ListBoxItem removedListBoxItem = visualRemoved as ListBoxItem;
            if (removedListBoxItem != null)
            {
                // Unhooked on removal so the canvas does not keep a reference to a detached item.
                removedListBoxItem.SizeChanged -= this.OnChildSizeChanged;
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // ensure that all children are actually measured.
            foreach (UIElement child in Children)
            {
                // Children are measured with unbounded space so their DesiredSize reflects their
                // natural size; the canvas's own size is unaffected.
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            // the items should be stacked without influencing the size of the canvas.
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement" />  derived class.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The cast means every child must be a ListBoxItem; any other child type throws here.
            foreach (ListBoxItem element in Children)
            {
                Point canvasPosition = GetCanvasPosition(element);
                Point alignmentPoint = GetAlignmentPoint(element);

                // CanvasPosition is relative, 0 to 1 of the canvas size. On a 400x200 canvas,
                // (0.5, 0.5) with a centred 20x10 marker gives (200-10, 100-5) = (190, 95).
                Point position = new Point((canvasPosition.X * this.ActualWidth) - alignmentPoint.X, (canvasPosition.Y * this.ActualHeight) - alignmentPoint.Y);

                // ensure position is in bounds.
                position.X = System.Math.Max(0, System.Math.Min(this.ActualWidth - element.ActualWidth, position.X));
                // Min is applied before Max, so an element larger than the canvas is pinned to 0
                // rather than pushed negative.
                position.Y = System.Math.Max(0, System.Math.Min(this.ActualHeight - element.ActualHeight, position.Y));

                // Arranged at DesiredSize, while clamping used ActualWidth/Height from the
                // previous layout pass.
                element.Arrange(new Rect(position, element.DesiredSize));
            }

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Invalidates the ArrangeOverride when the size of the child element changes.
        /// </summary>
        private void OnChildSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            InvalidateArrange();
        }

        /// <summary>
        /// Invoked when the value of the CanvasPosition attached property changes
        /// </summary>
        /// <param name="dependencyObject">Object of which the CanvasPosition property has changed</param>
        /// <param name="args">Changed details</param>
        private static void CanvasPositionChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Only ListBoxItems trigger re-arrangement; the property is ignored on other objects.
            ListBoxItem listBoxItem = dependencyObject as ListBoxItem;
            if (listBoxItem == null)
            {
                return;
            }

            // If the item is not yet inside a MapCanvas, nothing is invalidated; the next arrange
            // pass picks the value up.
            MapCanvas mapCanvas = listBoxItem.FindParent<MapCanvas>();

            if (mapCanvas != null)
            {
                mapCanvas.InvalidateArrange();
            }
        }
    }
}
