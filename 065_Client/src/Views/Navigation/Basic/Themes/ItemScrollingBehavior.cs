using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

namespace Client.Views.Navigation.Basic.Themes
{
    /// <summary>
    /// Defines a behavior for scrolling items in an item control
    /// </summary>
    public class ItemScrollingBehavior : BehaviorBase<ScrollViewer>
    {
        #region Constants

        public static readonly DependencyProperty LeftButtonNameProperty = DependencyProperty.RegisterAttached("LeftButtonName", typeof(string), typeof(ItemScrollingBehavior));
        public static readonly DependencyProperty RightButtonNameProperty = DependencyProperty.RegisterAttached("RightButtonName", typeof(string), typeof(ItemScrollingBehavior));
        /// <summary>
        /// Each wheel tick scrolls a tenth of the viewport width.
        /// </summary>
        private const double WidthScaleFactor = 10; // Divide the width of the viewport with this number to get a proper scroll amount for each tick
        private const double SingleMouseWheelTickDelta = 120;  // A normal mouse wheel tick is 120

        #endregion Constants

        #region Private Fields

        private ItemsControl itemsControl;
        private RepeatButton leftButton;
        private RepeatButton rightButton;
        /// <summary>
        /// Set once, when the buttons are wired; later Loaded or ScrollChanged events return early.
        /// </summary>
        private bool scrollCommandsApplied; // To get around the fact that the Loaded event may occur more than once

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the name of the left button used for scrolling left in the item control referenced in the associated object
        /// </summary>
        public static string GetLeftButtonName(DependencyObject target)
        {
            return (string)target.GetValue(LeftButtonNameProperty);
        }

        /// <summary>
        /// Sets the name of the left button used for scrolling left in the item control referenced in the associated object
        /// </summary>
        public static void SetLeftButtonName(DependencyObject target, string value)
        {
            target.SetValue(LeftButtonNameProperty, value);
        }

        /// <summary>
        /// Gets the name of the right button used for scrolling right in the item control referenced in the associated object
        /// </summary>
        public static string GetRightButtonName(DependencyObject target)
        {
            return (string)target.GetValue(RightButtonNameProperty);
        }

        /// <summary>
        /// Sets the name of the right button used for scrolling right in the item control referenced in the associated object
        /// </summary>
        public static void SetRightButtonName(DependencyObject target, string value)
        {
            target.SetValue(RightButtonNameProperty, value);
        }

        #endregion

        #region Protected Methods

        protected override void Initialize()
        {
            AssociatedObject.Loaded += ScrollViewerLoaded;
            AssociatedObject.ScrollChanged += ScrollViewerScrollChanged;
            AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
            AssociatedObject.StylusSystemGesture += OnStylusSystemGesture;
            AssociatedObject.ManipulationDelta += OnManipulationDelta;
        }

        protected override void Uninitialize()
        {
            AssociatedObject.Loaded -= ScrollViewerLoaded;
            AssociatedObject.ScrollChanged -= ScrollViewerScrollChanged;
            AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
            AssociatedObject.StylusSystemGesture -= OnStylusSystemGesture;
            AssociatedObject.ManipulationDelta -= OnManipulationDelta;
        }

        #endregion

        #region Private Methods

        private void ScrollViewerLoaded(object sender, RoutedEventArgs e)
        {
            // The template must be applied before the named buttons can be found inside it.
            if (AssociatedObject.ApplyTemplate())
            {
                if (AssociatedObject.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
                {
                    ApplyScrollCommands();
                }
            }
        }

        private void ScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The buttons are only wired once the horizontal scroll bar is visible, which may
            // first happen on a scroll change rather than on load.
            if (AssociatedObject.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                ApplyScrollCommands();
            }
        }

        // Gives the scroll buttons functionality
        private void ApplyScrollCommands()
        {
            if (scrollCommandsApplied)
            {
                return;
            }

            itemsControl = DataBindingHelper.FindParent<ItemsControl>(AssociatedObject);

            // The names are read from the behavior itself, not from the ScrollViewer.
            var leftButtonName = GetLeftButtonName(this);
            leftButton = DataBindingHelper.FindChild<RepeatButton>(AssociatedObject, leftButtonName);

            var rightButtonName = GetRightButtonName(this);
            rightButton = DataBindingHelper.FindChild<RepeatButton>(AssociatedObject, rightButtonName);

            Asserter.Requires(itemsControl != null, "itemsControl not found");
            Asserter.Requires(leftButton != null, "leftButton not found");
            Asserter.Requires(rightButton != null, "rightButton not found");

            leftButton.Command = new RelayCommand(ScrollLeft);
            rightButton.Command = new RelayCommand(ScrollRight);

            scrollCommandsApplied = true;
        }

        private void ScrollLeft()
        {
            if (!itemsControl.HasItems)
            {
                return;
            }

            // The offset is treated in item units, so each click moves one item. The click is
            // ignored below offset 0.
            var offset = AssociatedObject.HorizontalOffset - 1;
            if (offset < 0)
            {
                return;
            }
            AssociatedObject.ScrollToHorizontalOffset(offset);
        }

        private void ScrollRight()
        {
            if (!itemsControl.HasItems)
            {
                return;
            }

            var offset = AssociatedObject.HorizontalOffset + 1;
            // Stops when the next offset would reach the item count.
            if (offset >= itemsControl.Items.Count)
            {
                return;
            }
            AssociatedObject.ScrollToHorizontalOffset(offset);
        }

        private static void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }

            // (1 tick change) to change =
            // (filmstrip width / WidthScaleFactor) *
            // (X ticks / SingleMouseWheelTick)
            var widthChange = scrollViewer.ViewportWidth / WidthScaleFactor * (e.Delta / SingleMouseWheelTickDelta);

            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - widthChange);

            // Marking the event handled keeps the wheel from also scrolling vertically or bubbling
            // to parents.
            e.Handled = true;
        }

        private void OnStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (leftButton != null)
            {
                var relativePosition = e.GetPosition(leftButton);

                // Make sure to include some width on the left edge
                if (relativePosition.X <= leftButton.ActualWidth)
                {
                    ScrollLeft();
                    e.Handled = true;
                    return;
                }
            }

            if (rightButton != null)
            {
                var relativePosition = e.GetPosition(rightButton);

                // Make sure to include some width on the right edge
                if (relativePosition.X >= 0)
                {
                    ScrollRight();
                    e.Handled = true;
                }
            }
        }

        private void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }
            // Subtracting the finger translation makes the content follow the drag direction.
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - e.DeltaManipulation.Translation.X);
        }

        #endregion
    }
}
