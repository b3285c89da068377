/*
 * Lays out ListBoxItem children at positions given as fractions of the panel's size through the
 * attached CanvasPosition, so (0.5, 0.5) is the middle. Each child is shifted so its alignment
 * point, taken from its own alignment settings and actual size, sits on that position, then
 * clamped to stay inside the panel. Arrangement is redone when the panel or a child changes size
 * or a child's position changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Map.Private
{
    public class MapCanvas : Panel
    {
        /// <summary>
        /// The change callback re-arranges the enclosing MapCanvas of a ListBoxItem; other elements
        /// are ignored.
        /// </summary>
        public static readonly DependencyProperty CanvasPositionProperty = DependencyProperty.RegisterAttached(
            "CanvasPosition", typeof(Point), typeof(MapCanvas), new FrameworkPropertyMetadata(CanvasPositionChanged));

        public static Point GetCanvasPosition(DependencyObject dependencyObject)
        {
            return (Point)dependencyObject.GetValue(CanvasPositionProperty);
        }

        public static void SetCanvasPosition(DependencyObject dependencyObject, Point value)
        {
            dependencyObject.SetValue(CanvasPositionProperty, value);
        }

        /// <summary>
        /// Gets the alignment point of the given FrameworkElement (where (0,0) denotes the left + top)
        /// </summary>
        protected static Point GetAlignmentPoint(FrameworkElement element)
        {
            // Left and Top give 0, Center and Stretch half, Right and Bottom the full size: a
            // centred 40x20 child gives (20, 10).
            HorizontalAlignment horizontalAlignment = element.HorizontalAlignment;
            VerticalAlignment verticalAlignment = element.VerticalAlignment;

            double controlHeight = element.ActualHeight;
            double controlWidth = element.ActualWidth;

            double x = 0;
            double y = 0;

            if (horizontalAlignment == HorizontalAlignment.Center || horizontalAlignment == HorizontalAlignment.Stretch)
            {
                x = controlWidth / 2;
            }

            else if (horizontalAlignment == HorizontalAlignment.Right)
            {
                x = controlWidth;
            }

            if (verticalAlignment == VerticalAlignment.Center || verticalAlignment == VerticalAlignment.Stretch)
            {
                y = controlHeight / 2;
            }

            else if (verticalAlignment == VerticalAlignment.Bottom)
            {
                y = controlHeight;
            }

            return new Point(x, y);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Positions are relative to the panel size, so any resize needs a new arrange.
            InvalidateArrange();
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            // A null visual passes the cast, so only real additions or removals change
            // subscriptions; a visual that is not a ListBoxItem throws here.
            ListBoxItem visualAddedElement = (ListBoxItem)visualAdded;

            if (visualAddedElement != null)
            {
                // A child's size change moves its alignment point and clamping limits.
                visualAddedElement.SizeChanged += OnChildSizeChanged;
            }

            ListBoxItem visualRemovedElement = (ListBoxItem)visualRemoved;

            if (visualRemovedElement != null)
            {
                visualRemovedElement.SizeChanged -= OnChildSizeChanged;
            }
        }

        protected override System.Windows.Size MeasureOverride(Size availableSize)
        {
            // set up the size of the children
            foreach (UIElement child in Children)
            {
                // Unbounded space lets each child report its natural size, which ArrangeOverride
                // uses through DesiredSize.
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            return base.MeasureOverride(availableSize);
        }

        protected override System.Windows.Size ArrangeOverride(Size finalSize)
        {
            // Every child must be a ListBoxItem for this cast.
            foreach (ListBoxItem child in this.Children)
            {
                Point position = GetCanvasPosition(child);
                Point origin = GetAlignmentPoint(child);

                // E.g. position (0.5, 0.25) in an 800x600 panel with a centred 40x20 child gives
                // (380, 140); position (1, 1) gives (780, 590), clamped to (760, 580). A child
                // larger than the panel is placed at 0.
                Point location = new Point(
                    position.X * this.ActualWidth - origin.X,
                    position.Y * this.ActualHeight - origin.Y
                );
 
                // prevent the control from going offscreen but only at the finalSize (since we don't want to mess up CanvasPosition when ActualWidth/ActualHeight is 0)
                location.X = Math.Max(0, Math.Min(this.ActualWidth - child.ActualWidth, location.X));
                location.Y = Math.Max(0, Math.Min(this.ActualHeight - child.ActualHeight, location.Y));

                child.Arrange(new Rect(location, child.DesiredSize));
            }

            return base.ArrangeOverride(finalSize);
        }

        private void OnChildSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            InvalidateArrange();
        }

        private static void CanvasPositionChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ListBoxItem childControl = dependencyObject as ListBoxItem;

            if (childControl == null)
            {
                return;
            }

            // With no MapCanvas ancestor returned, nothing is invalidated.
            MapCanvas mapCanvas = Common.UI.UIHelpers.DataBindingHelper.FindParent<MapCanvas>(childControl);

            mapCanvas?.InvalidateArrange();
        }
    }
}
