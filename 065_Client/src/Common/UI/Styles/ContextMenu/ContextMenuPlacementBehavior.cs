using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Styles.ContextMenu
{
    /// <summary>
    /// Behavior used to place the context menu of the associated element relative to that element.
    /// </summary>
    public class ContextMenuPlacementBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// The dependency property for the placement mode of this context menu relative to the vertical bounds of the target object.
        /// </summary>
        public static readonly DependencyProperty VerticalPlacementProperty = DependencyProperty.Register(
            "VerticalPlacement",
            typeof(PlacementMode?),
            typeof(ContextMenuPlacementBehavior));

        /// <summary>
        /// The dependency property for the placement mode of this context menu relative to the horizontal bounds of the target object.
        /// </summary>
        public static readonly DependencyProperty HorizontalPlacementProperty = DependencyProperty.Register(
            "HorizontalPlacement",
            typeof(PlacementMode?),
            typeof(ContextMenuPlacementBehavior));

        /// <summary>
        /// The dependency property for the vertical direction in which this context menu opens.
        /// </summary>
        public static readonly DependencyProperty VerticalDirectionProperty = DependencyProperty.Register(
            "VerticalDirection",
            typeof(PlacementMode?),
            typeof(ContextMenuPlacementBehavior));

        /// <summary>
        /// The dependency property for the horizontal direction in which this context menu opens.
        /// </summary>
        public static readonly DependencyProperty HorizontalDirectionProperty = DependencyProperty.Register(
            "HorizontalDirection",
            typeof(PlacementMode?),
            typeof(ContextMenuPlacementBehavior));

        /// <summary>
        /// The dependency property for the horizontal offset.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register(
            "HorizontalOffset",
            typeof(int),
            typeof(ContextMenuPlacementBehavior),
            new UIPropertyMetadata(0));

        /// <summary>
        /// The dependency property for the vertical offset.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register(
            "VerticalOffset",
            typeof(int),
            typeof(ContextMenuPlacementBehavior),
            new UIPropertyMetadata(0));

        /// <summary>
        /// Gets or sets the placement of the context menu relative to the horizontal bounds of the target object.
        /// </summary>
        public PlacementMode? HorizontalPlacement
        {
            get
            {
                return (PlacementMode?)this.GetValue(HorizontalPlacementProperty);
            }

            set
            {
                this.SetValue(HorizontalPlacementProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the placement of the context menu relative to the vertical bounds of the target object.
        /// </summary>
        public PlacementMode? VerticalPlacement
        {
            get
            {
                return (PlacementMode?)this.GetValue(VerticalPlacementProperty);
            }

            set
            {
                this.SetValue(VerticalPlacementProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the vertical direction in which the context menu opens.
        /// </summary>
        public PlacementMode? VerticalDirection
        {
            get
            {
                return (PlacementMode?)this.GetValue(VerticalDirectionProperty);
            }

            set
            {
                this.SetValue(VerticalDirectionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the horizontal direction in which the context menu opens.
        /// </summary>
        public PlacementMode? HorizontalDirection
        {
            get
            {
                return (PlacementMode?)this.GetValue(HorizontalDirectionProperty);
            }

            set
            {
                this.SetValue(HorizontalDirectionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the vertical offset.
        /// </summary>
        public int VerticalOffset
        {
            get
            {
                return (int)this.GetValue(VerticalOffsetProperty);
            }

            set
            {
                this.SetValue(VerticalOffsetProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the horizontal offset.
        /// </summary>
        public int HorizontalOffset
        {
            get
            {
                return (int)this.GetValue(HorizontalOffsetProperty);
            }

            set
            {
                this.SetValue(HorizontalOffsetProperty, value);
            }
        }

        /// <summary>
        /// Initializes this behavior.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Subscribing to Loaded before the IsLoaded check means an element that loads later
            // still gets placement set up.
            AssociatedObject.Loaded += this.OnLoaded;

            // A behavior attached after the element has loaded would never see Loaded, so
            // placement is applied at once.
            if (AssociatedObject.IsLoaded)
            {
                this.OnLoaded(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Uninitializes this behavior.
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();
            // Unsubscribing keeps the element from holding this behavior through the event
            // handler.
            AssociatedObject.Loaded -= this.OnLoaded;
        }

        /// <summary>
        /// Called when the target object is loaded.
        /// </summary>
        /// <param name="sender">The source object which initiated event call.</param>
        /// <param name="e">The input events and other flags aggregated at the point input was reported.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Elements without a context menu are left alone. A menu assigned after Loaded is
            // never configured.
            if (AssociatedObject?.ContextMenu == null)
            {
                return;
            }

            AssociatedObject.ContextMenu.PlacementTarget = AssociatedObject;
            // Custom placement makes WPF call the callback below instead of its built-in modes.
            AssociatedObject.ContextMenu.Placement = PlacementMode.Custom;
            AssociatedObject.ContextMenu.CustomPopupPlacementCallback = CustomPopupPlacementCallback;
        }

        /// <summary>
        /// Callback for clients to affect custom placement of the popup.
        /// </summary>
        /// <param name="popupSize">The size of the popup control.</param>
        /// <param name="targetSize">The size of the target item the context menu is being popped up for.</param>
        /// <param name="offset">The point to align with primary telvonex after popup is placed. Typically computed based on real-time mouse position.</param>
        /// <returns>An array of availabe positions popup can be placed at.</returns>
        private CustomPopupPlacement[] CustomPopupPlacementCallback(Size popupSize, Size targetSize, Point offset)
        {
            // Popup position relative to the target's top-left corner, built from the placement
            // settings and then shifted by the offsets.
            var mousePoint = new Point
            {
                X = this.GetHorizontalOffset(popupSize, targetSize),
                Y = this.GetVerticalOffset(popupSize, targetSize),
            };

            // In right-to-left layout the horizontal telvonex is mirrored, so a positive
            // HorizontalOffset moves the menu left and the sign is flipped.
            if (this.AssociatedObject.FlowDirection == FlowDirection.LeftToRight)
            {
                mousePoint.X = mousePoint.X + this.HorizontalOffset;
            }
            else
            {
                mousePoint.X = mousePoint.X - this.HorizontalOffset;
            }

            mousePoint.Y = mousePoint.Y + this.VerticalOffset;

            // Only one candidate is offered, so WPF cannot fall back to another position when this
            // one does not fit on screen.
            return new[] { new CustomPopupPlacement(mousePoint, PopupPrimaryAxis.Horizontal) };
        }

        /// <summary>
        /// Gets the relative mouse position vertically.
        /// </summary>
        /// <param name="popupSize">The size of the popup.</param>
        /// <param name="targetSize">The size of the target.</param>
        /// <returns>The relative mouse position vertically.</returns>
        private double GetVerticalOffset(Size popupSize, Size targetSize)
        {
            // A null placement, or any mode other than Center, Top or Bottom, leaves the menu
            // level with the target's top edge.
            if (this.VerticalPlacement != null)
            {
                // The Absolute fallback can never be reached because of the null check; it only
                // satisfies the nullable switch.
                switch (this.VerticalPlacement ?? PlacementMode.Absolute)
                {
                    case PlacementMode.Center:
                        // Centers vertically. Example: popup 100 high on a target 40 high gives
                        // -50 + 20 = -30.
                        return -(popupSize.Height / 2) + (targetSize.Height / 2);
                    case PlacementMode.Top:
                        // Top placement that opens upward puts the popup's bottom on the target's
                        // top edge; any other direction overlays from the top edge.
                        return this.VerticalDirection == PlacementMode.Top ? -popupSize.Height : 0;
                    case PlacementMode.Bottom:
                        // Bottom placement that opens upward aligns both bottom edges; otherwise
                        // the popup starts just below the target.
                        return this.VerticalDirection == PlacementMode.Top ? targetSize.Height - popupSize.Height : targetSize.Height;
                }
            }

            return 0;
        }

        /// <summary>
        /// Gets the relative mouse position horizontally.
        /// </summary>
        /// <param name="popupSize">The size of the popup.</param>
        /// <param name="targetSize">The size of the target.</param>
        /// <returns>The relative mouse position horizontally.</returns>
        private double GetHorizontalOffset(Size popupSize, Size targetSize)
        {
            var horizontalPlacement = this.HorizontalPlacement;
            var horizontalDirection = this.HorizontalDirection;

            // For right-to-left flow, Left and Right are swapped in both placement and direction
            // so the configured sides read from the user's viewpoint.
            if (this.AssociatedObject.FlowDirection == FlowDirection.RightToLeft)
            {
                if (horizontalPlacement == PlacementMode.Right)
                {
                    horizontalPlacement = PlacementMode.Left;
                }
                else if (horizontalPlacement == PlacementMode.Left)
                {
                    horizontalPlacement = PlacementMode.Right;
                }

                if (horizontalDirection == PlacementMode.Right)
                {
                    horizontalDirection = PlacementMode.Left;
                }
                else if (horizontalDirection == PlacementMode.Left)
                {
                    horizontalDirection = PlacementMode.Right;
                }
            }

            if (horizontalPlacement != null)
            {
                // Modes other than Right, Center and Left fall through and return 0.
                switch (horizontalPlacement ?? PlacementMode.Absolute)
                {
                    case PlacementMode.Right:
                        // Example in left-to-right flow: target 80 wide, popup 120 wide. Right
                        // opening left gives -120 + 80 = -40, so the right edges align. Right
                        // opening any other way gives 80, just past the target's right edge. In
                        // right-to-left flow the target width term drops out.
                        return horizontalDirection == PlacementMode.Left ? -popupSize.Width + (this.AssociatedObject.FlowDirection == FlowDirection.LeftToRight ? targetSize.Width : 0) : this.AssociatedObject.FlowDirection == FlowDirection.LeftToRight ? targetSize.Width : 0;
                    case PlacementMode.Center:
                        // Centers horizontally. Example: popup 120 wide on a target 80 wide gives
                        // -60 + 40 = -20.
                        return -(popupSize.Width / 2) + (targetSize.Width / 2);
                    case PlacementMode.Left:
                        // Example in right-to-left flow: target 80 wide, popup 120 wide. Left
                        // opening left gives -120 - 80 = -200; opening any other way gives -80. In
                        // left-to-right flow the results are -120 and 0.
                        return horizontalDirection == PlacementMode.Left ? -popupSize.Width - (this.AssociatedObject.FlowDirection == FlowDirection.RightToLeft ? targetSize.Width : 0) : 0 - (this.AssociatedObject.FlowDirection == FlowDirection.RightToLeft ? targetSize.Width : 0);
                }
            }

            return 0;
        }
    }
}
