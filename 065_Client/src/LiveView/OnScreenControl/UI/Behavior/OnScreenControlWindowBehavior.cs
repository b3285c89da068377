/*
 * Ties a window to the on-screen-control input flow. When the window loses activation, it cancels
 * the input through the OnScreenControlWindowViewModel in its DataContext. Once the window has
 * loaded, it centers the window over the host view that this view model points to.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Client.LiveView.OnScreenControl.UI;

namespace Client.LiveView.OnScreenControl.UI.Behavior
{
    public class OnScreenControlWindowBehavior : Telvonex.UI.Mvvm.BehaviorBase<Window>
    {
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Deactivated += OnDeactivated;
            AssociatedObject.Loaded += OnLoaded;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Deactivated -= OnDeactivated;
            AssociatedObject.Loaded -= OnLoaded;
        }

        private void OnDeactivated(object sender, EventArgs e)
        {
            // Cancel the input if we click away from it.
            var visual = sender as Visual;
            // No cancel happens when the deactivated sender is not a Visual or is itself an
            // OnScreenControlInputWindow.
            if (visual == null || visual is OnScreenControlInputWindow)
            {
                return;
            }

            // Cancel runs only when the sender has no OnScreenControlInputWindow among its
            // parents.
            if (visual.FindParent<OnScreenControlInputWindow>() == null)
            {
                (AssociatedObject.DataContext as OnScreenControlWindowViewModel)?.CancelCommand.Execute(null);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Move the window to the center of the host view.
            var hostView = (AssociatedObject.DataContext as OnScreenControlWindowViewModel)?.HostViewModel;
            if (hostView?.View?.Element is FrameworkElement view)
            {
                // The center starts in the view's own coordinates and is mapped to screen pixels.
                // PixelToPoint is applied before the result is used for Left and Top. For example,
                // a view 800 by 600 and a window 200 by 100 give a center of (400, 300) before
                // mapping, and then Left is the mapped X minus 100.
                Point centerPoint = new Point(view.ActualWidth / 2, view.ActualHeight / 2);
                centerPoint = view.PointToScreen(centerPoint);
                centerPoint = view.PixelToPoint(centerPoint);
                AssociatedObject.Left = centerPoint.X - (AssociatedObject.ActualWidth / 2);
                AssociatedObject.Top = centerPoint.Y - (AssociatedObject.ActualHeight / 2);
            }
        }
    }
}
