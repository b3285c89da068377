/*
 * Turns double clicks, double taps and middle clicks on an element into navigation through
 * NavigationHelper. A left double click, or a second tap close enough in time and place, finds the
 * view under the pointer and navigates to it in the grid or on the map. A single middle-button
 * press navigates back. Each path does nothing unless the element's data context is a
 * NavigationTabViewModelBase with double-click navigation enabled. Touch detection keeps state
 * between events in a stopwatch started in Initialize and the last tap position.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Views.Map;

namespace Client.Views.Navigation.Private.Behaviors
{
    /// <summary>
    /// Behavior for handling double clicks on objects and navigating to a specific view within the associated <see cref="NavigationTabViewModelBase"/>.
    /// </summary>
    internal class DoubleClickNavigationBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Maximum distance, in the element's coordinates, between two taps for them to count as a
        /// double tap.
        /// </summary>
        private const int AllowedTapsDistance = 40;
        /// <summary>
        /// The system double-click time in milliseconds, read once when the type is first used;
        /// later changes to the setting are not picked up.
        /// </summary>
        private static readonly double DoubleTapTime = System.Windows.Forms.SystemInformation.DoubleClickTime;
        private static readonly DependencyProperty NavigateToViewProperty = DependencyProperty.Register("NavigateToView", typeof (ViewBase), typeof (DoubleClickNavigationBehavior));

        /// <summary>
        /// Time since the last tap that did not complete a double tap.
        /// </summary>
        private readonly Stopwatch touchStopwatch = new Stopwatch();
        private Point lastTapLocation;

        /// <summary>
        /// The view type to navigate to.
        /// </summary>
        public ViewBase NavigateToView
        {
            get { return (ViewBase)GetValue(NavigateToViewProperty); }
            // SetCurrentValue keeps any binding on the property instead of replacing it with a
            // local value.
            set { SetCurrentValue(NavigateToViewProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The left-button-down preview event drives double-click detection through ClickCount.
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseDown += OnPreviewMouseDown;
            AssociatedObject.TouchDown += OnTouchDown;
            touchStopwatch.Start();
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
            AssociatedObject.TouchDown -= OnTouchDown;
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            // A tap that does not complete a pair restarts the timer and becomes the first tap of
            // the next pair. Example with a 500 ms setting: taps at 0 and 300 ms, 10 units apart,
            // form a double tap; a tap at 700 ms exceeds 500, fails, and restarts the timer.
            if (!IsDoubleTap(AssociatedObject, e))
            {
                touchStopwatch.Restart();
                return;
            }

            var element = e.OriginalSource as FrameworkElement;
            if (element == null)
            {
                return;
            }
            // Marked handled only when navigation happened, so other taps keep routing.
            e.Handled = PerformDoubleClick(element);
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Middle || e.ButtonState != MouseButtonState.Pressed || e.ClickCount != 1 || NavigateToView == null)
            {
                return;
            }
            var navTabVm = AssociatedObject.DataContext as NavigationTabViewModelBase;
            if (navTabVm == null || !navTabVm.NavigationConfiguration.IsDoubleClickOnViewNavigationEnabled)
            {
                return;
            }
            // Tries NavigateBack for the target view first; the tab's GoBack runs only when that
            // returns false.
            e.Handled = NavigationHelper.NavigateBack(NavigateToView) || navTabVm.GoBack(null);
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Exactly 2, so a third click in the same sequence does not navigate again.
            if (e.ClickCount != 2)
            {
                return;
            }
            var element = e.OriginalSource as FrameworkElement;
            if (element == null)
            {
                return;
            }
            e.Handled = PerformDoubleClick(element);
        }

        private bool PerformDoubleClick(FrameworkElement element)
        {
            var navTabVm = AssociatedObject.DataContext as NavigationTabViewModelBase;
            if (navTabVm == null || !navTabVm.NavigationConfiguration.IsDoubleClickOnViewNavigationEnabled)
            {
                return false;
            }

            // skip navigation if the click target is part of a button.
            if (DataBindingHelper.FindParent<ButtonBase>(element) != null)
            {
                return false;
            }

            var viewBase = DataBindingHelper.FindDataContextParent<ViewBase>(element);
            if (viewBase == null)
            {
                return false;
            }

            // Map items prioritize map navigation and fall back to grid navigation
            if (viewBase is MapItemViewBase)
            {
                return NavigationHelper.NavigateInMap(viewBase, navTabVm) || NavigationHelper.NavigateInGrid(viewBase, NavigateToView);
            }
            // Other views try the grid first and fall back to the map; the result is false when
            // neither navigates.
            return NavigationHelper.NavigateInGrid(viewBase, NavigateToView) || NavigationHelper.NavigateInMap(viewBase, navTabVm);
        }


        private bool IsDoubleTap(FrameworkElement element, TouchEventArgs e)
        {
            var touchLocation = e.GetTouchPoint(element).Position;
            // Distance is measured against the previous tap before lastTapLocation is overwritten.
            // Example: (10,10) then (30,40) gives √(400 + 900) ≈ 36.1, which is under 40.
            var isWithinTapDistance = GetDistanceBetweenPoints(touchLocation, lastTapLocation) < AllowedTapsDistance;

            lastTapLocation = touchLocation;

            var isWithinTapTime = touchStopwatch.Elapsed < TimeSpan.FromMilliseconds(DoubleTapTime);

            return isWithinTapDistance && isWithinTapTime;
        }

        private static double GetDistanceBetweenPoints(Point p, Point q)
        {
            double a = p.X - q.X;
            double b = p.Y - q.Y;
            // Plain Euclidean distance.
            return Math.Sqrt(a * a + b * b);
        }
    }
}
