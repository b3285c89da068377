/*
 * Lets the user drag a button item around the map image with the mouse. A single left press on a
 * list box item whose data context is a ButtonMapItemViewModel stores that item and the press
 * point, and captures the mouse. Each following move shifts the button's normalised position by
 * the mouse offset since the last event. Releasing the left button ends capture and clears the
 * item, and the three handlers share the stored item and start point.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Views.Map;
using Client.Views.Map.Buttons;

using Point = System.Windows.Point;

namespace Client.Views.Add.Map.Private.Behaviors
{
    internal class MoveButtonBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// The container being moved; null outside a press and release, which makes OnMouseMove do
        /// nothing.
        /// </summary>
        private ListBoxItem listBoxItem;
        private Point? initialMousePosition = null;

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.MouseMove += OnMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.MouseMove -= OnMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnMouseLeftButtonUp;
        }

        /// <summary>
        /// Runs on every left release, even when no button was picked, and ends any move.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject.IsMouseCaptured)
            {
                AssociatedObject.ReleaseMouseCapture();
            }

            listBoxItem = null;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 1)
            {
                return;
            }

            // A press on text may come from a Run; its Parent is then used as the start of the
            // ancestor search.
            DependencyObject obj = e.OriginalSource as DependencyObject;
            if (e.OriginalSource is Run run)
            {
                obj = run.Parent;
            }

            var container = obj.FindParent<ListBoxItem>();
            if (container == null || !(container.DataContext is ButtonMapItemViewModel))
            {
                return;
            }

            var image = AssociatedObject.FindChild<Image>("MapImage");
            if (image == null)
            {
                return;
            }

            initialMousePosition = e.GetPosition(image);
            listBoxItem = container;
            // Capture keeps mouse moves reaching this element after the pointer leaves it, and
            // handling the press stops it from routing further.
            AssociatedObject.CaptureMouse();
            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (listBoxItem == null || !(listBoxItem.DataContext is ButtonMapItemViewModel layoutItem))
            {
                return;
            }

            // The image is found through the MapView here, while the press uses the child named
            // MapImage; the offsets are measured against whichever image each lookup returns.
            var image = AssociatedObject.FindChild<MapView>()?.MapImage;
            if (image == null)
            {
                return;
            }

            // Clamped inside the image, so a captured mouse outside it counts as on the edge.
            var position = e.GetPosition(image);
            var mousePosition = new Point(
                Math.Max(0, Math.Min(image.ActualWidth, position.X)),
                Math.Max(0, Math.Min(image.ActualHeight, position.Y)));

            var deltaX = initialMousePosition != null ? (mousePosition.X - initialMousePosition.Value.X) / image.ActualWidth : 0;
            var deltaY = initialMousePosition != null ? (mousePosition.Y - initialMousePosition.Value.Y) / image.ActualHeight : 0;

            // Example: with an image 200 pixels high, a move from Y 50 to Y 70 gives deltaY 0.1,
            // so PosY 0.3 becomes 0.4; results are clamped to 0 to 1.
            layoutItem.PosX = Math.Max(Math.Min((layoutItem.PosX + deltaX), 1), 0);
            layoutItem.PosY = Math.Max(Math.Min((layoutItem.PosY + deltaY), 1), 0);

            // The start is reset to the clamped current position, so each move applies only the
            // increment. A captured mouse that leaves the image therefore cannot build up an
            // offset beyond the edge, nor drift the button while it moves outside.
            initialMousePosition = mousePosition;
        }
    }
}
