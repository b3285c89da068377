/*
 * Lets a horizontally scrolling ScrollViewer of navigation items be scrolled with two repeat
 * buttons, the mouse wheel, stylus gestures and touch manipulation. Event handlers are attached in
 * Initialize and detached in Uninitialize. The first time the horizontal scroll bar is computed as
 * visible, ApplyScrollCommands looks up the parent ItemsControl and the two named RepeatButtons
 * and gives the buttons commands. Those commands step item by item: they measure item container
 * widths against HorizontalOffset and ViewportWidth and bring the next partly hidden item into
 * view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

namespace Client.Application.ViewNavigation.Private
{
    /// <summary>
    /// Behavior for scrolling view navigation items horizontally.
    /// Button ItemsControl and ScrollViewer can be any where in the children of the associated object.
    /// RepeatButtons will be searched by name ('LeftButtonName' and 'RightButtonName') within the children of the associated object.
    /// </summary>
    public class ItemScrollingBehavior : BehaviorBase<ScrollViewer>
    {
        /// <summary>
        /// The two names are plain strings matched against descendants of the ScrollViewer;
        /// although registered as attached, they are read through the behavior's own GetValue.
        /// </summary>
        public static readonly DependencyProperty LeftButtonNameProperty = DependencyProperty.RegisterAttached("LeftButtonName", typeof(string), typeof(ItemScrollingBehavior));
        public static readonly DependencyProperty RightButtonNameProperty = DependencyProperty.RegisterAttached("RightButtonName", typeof(string), typeof(ItemScrollingBehavior));
        /// <summary>
        /// One wheel tick scrolls a tenth of the viewport width.
        /// </summary>
        private const double WidthScaleFactor = 10;
        /// <summary>
        /// Delta reported for one wheel notch, used to turn any Delta into a count of ticks.
        /// </summary>
        private const double SingleMouseWheelTickDelta = 120;

        public string LeftButtonName
        {
            get { return (string)GetValue(LeftButtonNameProperty); }
            set { SetValue(LeftButtonNameProperty, value); }
        }

        public string RightButtonName
        {
            get { return (string)GetValue(RightButtonNameProperty); }
            set { SetValue(RightButtonNameProperty, value); }
        }

        /// <summary>
        /// These stay null until ApplyScrollCommands runs, which is why the stylus handler checks
        /// the buttons for null.
        /// </summary>
        private ItemsControl itemsControl;
        private RepeatButton leftButton;
        private RepeatButton rightButton;

        /// <summary>
        /// Makes the lookup and command assignment happen once, however many Loaded or
        /// ScrollChanged events arrive.
        /// </summary>
        private bool scrollCommandsApplied;

        /// <summary>
        /// Initializes this behavior.
        /// </summary>
        protected override void Initialize()
        {
            AssociatedObject.Loaded += ScrollViewerLoaded;
            AssociatedObject.ScrollChanged += ScrollViewerScrollChanged;
            AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
            AssociatedObject.StylusSystemGesture += OnStylusSystemGesture;
            AssociatedObject.ManipulationDelta += OnManipulationDelta;
        }

        /// <summary>
        /// Uninitializes this behavior.
        /// </summary>
        protected override void Uninitialize()
        {
            AssociatedObject.Loaded -= ScrollViewerLoaded;
            AssociatedObject.ScrollChanged -= ScrollViewerScrollChanged;
            AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
            AssociatedObject.StylusSystemGesture -= OnStylusSystemGesture;
            AssociatedObject.ManipulationDelta -= OnManipulationDelta;
        }

        private void ScrollViewerLoaded(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                ApplyScrollCommands();
            }
        }

        /// <summary>
        /// Covers the case where the scroll bar only becomes visible later, for example when items
        /// are added after loading.
        /// </summary>
        private void ScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (AssociatedObject.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                ApplyScrollCommands();
            }
        }

        private void ApplyScrollCommands()
        {
            if (scrollCommandsApplied)
            {
                return;
            }


            itemsControl = DataBindingHelper.FindParent<ItemsControl>(AssociatedObject);
            leftButton = DataBindingHelper.FindChild<RepeatButton>(AssociatedObject, LeftButtonName);
            rightButton = DataBindingHelper.FindChild<RepeatButton>(AssociatedObject, RightButtonName);
            Asserter.Requires(itemsControl != null, "itemsControl not found");
            Asserter.Requires(leftButton != null, "leftButton not found");
            Asserter.Requires(rightButton != null, "rightButton not found");
            // Commands are assigned only after all three lookups are asserted, so ScrollLeft and
            // ScrollRight can use itemsControl without a null check.
            leftButton.Command = new RelayCommand(ScrollLeft);
            rightButton.Command = new RelayCommand(ScrollRight);
            scrollCommandsApplied = true;
        }

        private void ScrollLeft()
        {
            if (itemsControl.HasItems)
            {
                var firstInvisibleItem = GetFirstInvisibleItem(itemsControl);
                if (firstInvisibleItem != null)
                {
                    firstInvisibleItem.BringIntoView();
                }
                else
                {
                    // If there is no first invisible item, we are scrolled to the very left
                    AssociatedObject.ScrollToLeftEnd();
                }
            }
        }

        private void ScrollRight()
        {
            if (itemsControl.HasItems)
            {
                var lastInvisibleItem = GetLastInvisibleItem(itemsControl);
                if (lastInvisibleItem != null)
                {
                    lastInvisibleItem.BringIntoView();
                }
                else
                {
                    // If there is no last invisible item, we are scrolled to the very right
                    AssociatedObject.ScrollToRightEnd();
                }
            }
        }

        /// <summary>
        /// Gets the first item which is anyway visible or at least has more than half of it visible.
        /// </summary>
        /// <returns>The first item or null if no item is found.</returns>
        private FrameworkElement GetFirstInvisibleItem(ItemsControl listBoxParameter)
        {
            // Walks the containers left to right, subtracting each width from the offset; for
            // example, with offset 250 and items 100 wide, position becomes 150, 50, then -50, and
            // the third item is returned, since -50 < 50.
            double position = AssociatedObject.HorizontalOffset;

            foreach (object item in listBoxParameter.Items)
            {
                var container = (FrameworkElement)listBoxParameter.ItemContainerGenerator.ContainerFromItem(item);
                position -= container.ActualWidth;

                if (position < container.ActualWidth / 2)
                {
                    // An offset below 1 means the view is already at the left edge, so null is
                    // returned and ScrollLeft calls ScrollToLeftEnd.
                    return AssociatedObject.HorizontalOffset < 1 ? null : container;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the last item which is anyway visible or at least has more than half of it visible.
        /// </summary>
        /// <returns>The last item or null if no item is found.</returns>
        private FrameworkElement GetLastInvisibleItem(ItemsControl listBoxParameter)
        {
            double viewport = AssociatedObject.ViewportWidth;
            // Position tracks the right edge of each container relative to the viewport; with
            // viewport 300, offset 0 and items 100 wide, position reaches 100, 200, 300, 400, and
            // the fourth item is returned because 400 > 350.
            double position = -AssociatedObject.HorizontalOffset;

            foreach (object item in listBoxParameter.Items)
            {
                var container = (FrameworkElement)listBoxParameter.ItemContainerGenerator.ContainerFromItem(item);
                position += container.ActualWidth;

                if (position > viewport + container.ActualWidth / 2)
                {
                    return container;
                }
            }

            return null;
        }

        private static void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }

            // For example, with a 500 wide viewport and Delta 120, offset is 50 and the view moves
            // 50 left; Delta -240 moves it 100 right.
            double offset = scrollViewer.ViewportWidth / WidthScaleFactor * (e.Delta / SingleMouseWheelTickDelta);
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - offset);

            // Marking the event handled keeps the ScrollViewer from applying its own default wheel
            // scrolling.
            e.Handled = true;
        }

        /// <summary>
        /// Both checks compare the gesture position with a button's bounds along X only.
        /// </summary>
        private void OnStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (leftButton != null)
            {
                // Any point left of the left button's right edge counts as a left scroll and ends
                // the handling.
                if (e.GetPosition(leftButton).X <= leftButton.ActualWidth)
                {
                    ScrollLeft();
                    e.Handled = true;
                    return;
                }
            }

            if (rightButton != null)
            {
                // Otherwise any point at or right of the right button's left edge counts as a
                // right scroll.
                if (e.GetPosition(rightButton).X >= 0)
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

            // Subtracting the translation makes the content follow the finger: dragging 30 to the
            // right lowers the offset by 30.
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - e.DeltaManipulation.Translation.X);
        }
    }
}
