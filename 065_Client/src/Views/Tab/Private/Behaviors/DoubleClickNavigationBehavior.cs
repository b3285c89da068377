/*
 * Turns double clicks, double taps and single middle clicks on a tab into navigation. Left double
 * clicks arrive through preview mouse events, taps through TouchDown, and clicks inside web
 * content through the routed WebContentInput click event. Every double gesture ends in
 * PerformDoubleClick and every middle click in NavigateBack. Taps are paired using a stopwatch
 * restarted on each first tap and the distance to the last tap position, with the system
 * double-click time as the limit. Nothing happens unless the DataContext is a navigation tab with
 * double-click navigation enabled.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Client.Common.UI.Controls.Web;
using Client.Common.UI.UIHelpers;
using Client.Views.Map;
using Telvonex.UI.Mvvm;

namespace Client.Views.Tab.Private.Behaviors
{
    /// <summary>
    ///     Handles double click actions to navigate to or from a view.
    /// </summary>
    class DoubleClickNavigationBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        ///     The maximum distance in device independent pixels between taps that is allowed while
        ///     finger taps are detected as a double tap.
        /// </summary>
        private const int AllowedTapsDistance = 40;

        /// <summary>
        ///     Last tap location to detect double taps.
        /// </summary>
        private Point lastTapLocation;

        /// <summary>
        /// Started on attach, so a first tap is timed against attach time. It is restarted only on
        /// taps that were not part of a double tap.
        /// </summary>
        private readonly Stopwatch touchStopwatch = new();

        private static readonly DependencyProperty NavigateToViewProperty =
            DependencyProperty.Register(nameof(NavigateToView), typeof(ViewBase), typeof(DoubleClickNavigationBehavior));

        /// <summary>
        /// Read once from the system setting, in milliseconds; later changes to the setting are not
        /// picked up.
        /// </summary>
        private static readonly double DoubleTapTime = System.Windows.Forms.SystemInformation.DoubleClickTime;

        /// <summary>
        ///     View to re-navigate to on double click, if set.
        /// </summary>
        public ViewBase NavigateToView
        {
            get { return (ViewBase)GetValue(NavigateToViewProperty); }
            // SetCurrentValue changes the value without replacing a binding set on the property.
            set { SetCurrentValue(NavigateToViewProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseDown += OnPreviewMouseDown;
            AssociatedObject.TouchDown += OnTouchDown;
            // The handler is removed later with a new delegate of the same target and method,
            // which matches this one.
            AssociatedObject.AddHandler(WebContentInput.ClickEvent, new EventHandler<WebContentClickRoutedEventArgs>(OnWebContentClick));

            touchStopwatch.Start();
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
            AssociatedObject.TouchDown -= OnTouchDown;
            AssociatedObject.RemoveHandler(WebContentInput.ClickEvent, new EventHandler<WebContentClickRoutedEventArgs>(OnWebContentClick));
        }

        /// <summary>
        /// Touch input is paired by its own tap logic. A left touch that reports a single click and
        /// is not close in time and place counts as a first tap and restarts the stopwatch. Mouse
        /// input uses the reported click count.
        /// </summary>
        private void OnWebContentClick(object? sender, WebContentClickRoutedEventArgs e)
        {
            if (e.OriginalSource is not FrameworkElement element)
            {
                return;
            }

            if (e.IsTouch)
            {
                if (e.Button != MouseButton.Left)
                {
                    return;
                }

                // IsDoubleTapAtCursor runs only when ClickCount is below 2, so the last tap
                // position is updated only for those taps.
                if (e.ClickCount < 2 && !IsDoubleTapAtCursor())
                {
                    touchStopwatch.Restart();
                }
                else
                {
                    e.Handled = PerformDoubleClick(element);
                }
            }
            else if (e.Button == MouseButton.Middle)
            {
                if (e.ClickCount == 1)
                {
                    e.Handled = NavigateBack();
                }
            }
            else if (e.Button == MouseButton.Left && e.ClickCount == 2)
            {
                e.Handled = PerformDoubleClick(element);
            }
        }

        private void OnTouchDown(object? sender, TouchEventArgs e)
        {
            // Every touch-down updates the last tap position, whether or not it completes a double
            // tap.
            if (!IsDoubleTap(AssociatedObject, e))
            {
                touchStopwatch.Restart();
                return;
            }

            if (e.OriginalSource is not FrameworkElement element)
            {
                return;
            }

            e.Handled = PerformDoubleClick(element);
        }

        private void OnPreviewMouseDown(object? sender, MouseButtonEventArgs e)
        {
            // Only the press of a single middle click triggers back navigation; releases and
            // repeated clicks are ignored.
            if (e.ChangedButton != MouseButton.Middle ||
                e.ButtonState != MouseButtonState.Pressed ||
                e.ClickCount != 1)
            {
                return;
            }

            e.Handled = NavigateBack();
        }

        /// <summary>
        /// Tries NavigationHelper.NavigateBack on NavigateToView first, then the tab's history. The
        /// result decides whether the event is marked handled.
        /// </summary>
        private bool NavigateBack()
        {
            if (NavigateToView == null ||
                AssociatedObject.DataContext is not NavigationTabViewModelBase viewModel ||
                !viewModel.NavigationConfiguration.IsDoubleClickOnViewNavigationEnabled)
            {
                return false;
            }

            return NavigationHelper.NavigateBack(NavigateToView) ||
                   viewModel.GoBack();
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                return;
            }

            if (e.OriginalSource is not FrameworkElement element)
            {
                return;
            }

            e.Handled = PerformDoubleClick(element);
        }

        /// <summary>
        /// Returns whether any navigation happened, which the callers use as the event's Handled
        /// value.
        /// </summary>
        private bool PerformDoubleClick(FrameworkElement element)
        {
            if (AssociatedObject.DataContext is not NavigationTabViewModelBase viewModel ||
                !viewModel.NavigationConfiguration.IsDoubleClickOnViewNavigationEnabled)
            {
                return false;
            }

            // Clicks on or inside buttons are left alone so buttons keep their own double-click
            // behavior.
            if (element.FindParent<System.Windows.Controls.Primitives.ButtonBase>() != null)
            {
                return false;
            }

            ViewBase? view = element.FindDataContextParent<ViewBase>();

            if (view == null)
            {
                return false;
            }

            // Map items navigate only when their parent map has navigation enabled, trying the map
            // before the grid. Other views try the grid first, then the map.
            if (view is MapItemViewBase mapItem)
            {
                return mapItem.Parent is MapViewModel { IsNavigationEnabled: true } &&
                       (NavigationHelper.NavigateInMap(view, viewModel) || NavigationHelper.NavigateInGrid(view, NavigateToView));
            }

            return NavigationHelper.NavigateInGrid(view, NavigateToView) || NavigationHelper.NavigateInMap(view, viewModel);
        }

        private bool IsDoubleTap(FrameworkElement element, TouchEventArgs e)
        {
            Point currentTapPosition = e.GetTouchPoint(element).Position;

            return IsDoubleTap(currentTapPosition);
        }

        private bool IsDoubleTapAtCursor()
        {
            // Web content clicks carry no touch point, so the cursor's screen position is
            // converted into the element's coordinates.
            var currentTapPosition = System.Windows.Forms.Control.MousePosition;
            
            return IsDoubleTap(AssociatedObject.PointFromScreen(new Point(currentTapPosition.X, currentTapPosition.Y)));
        }

        /// <summary>
        /// The position is saved even when the check fails, and the distance is measured from (0,0)
        /// before the first tap. Example: taps at (10,10) and (30,40) are about 36.06 apart, under
        /// the 40-pixel limit. They form a double tap if the second arrives within the double-click
        /// time.
        /// </summary>
        private bool IsDoubleTap(Point currentTapPosition)
        {
            var isAllowedDistance = GetDistanceBetweenPoints(currentTapPosition, lastTapLocation) < AllowedTapsDistance;

            lastTapLocation = currentTapPosition;

            var isAllowedTime = touchStopwatch.Elapsed < TimeSpan.FromMilliseconds(DoubleTapTime);

            return isAllowedDistance && isAllowedTime;
        }

        /// <summary>
        /// Straight-line distance in device-independent pixels.
        /// </summary>
        private static double GetDistanceBetweenPoints(Point p, Point q)
        {
            var dx = p.X - q.X;
            var dy = p.Y - q.Y;

            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
