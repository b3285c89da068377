/*
 * Cancels a window through its view model's CancelCommand when it loses activation, unless the
 * window activated next is a CameraFeatureInputWindow or has one as a parent. The check is queued
 * on the dispatcher. When the window loads, it is centered over the host view element on screen.
 */
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Telvonex.UI.Mvvm;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Client.LiveView.CameraFeatures.UI.Behavior
{
    public class CameraFeatureWindowBehavior : BehaviorBase<Window>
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
            // The newly activated window is only known once activation has finished
            var window = AssociatedObject;
            window.Dispatcher.BeginInvoke(new Action(() => CancelUnlessInputWindowActivated(window)));
        }

        private void CancelUnlessInputWindowActivated(Window window)
        {
            // Navigating to Input window should not close this window through cancel command
            Visual activatedWindow = System.Windows.Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            if (activatedWindow is CameraFeatureInputWindow)
            {
                return;
            }

            // Also spares the window when the active window sits under a CameraFeatureInputWindow,
            // as DataBindingHelper.FindParent finds it.
            var activatedWindowParent = activatedWindow == null ? null : DataBindingHelper.FindParent<CameraFeatureInputWindow>(activatedWindow);

            if (activatedWindowParent == null)
            {
                // we are leaving so we need to cancel
                (window.DataContext as CameraFeatureWindowViewModel)?.CancelCommand.Execute(null);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var target = (AssociatedObject.DataContext as CameraFeatureWindowViewModel)?.HostViewModel;
            var host = target?.View?.Element;
            if (host == null)
            {
                // Without a host element, the window keeps its default position.
                return;
            }

            // Takes the host's center in its own coordinates, for example (200, 150) for a 400 by
            // 300 host. PointToScreen turns it into screen pixels, and DpiExtension.PixelToPoint
            // is applied before the point feeds Left and Top.
            var p = new Point(host.ActualWidth / 2.0, host.ActualHeight / 2.0);
            p = host.PointToScreen(p);
            p = DpiExtension.PixelToPoint(host, p);

            // Subtracting half the window size centers the window on the point. For a point of
            // (700, 500) and a 200 by 100 window, this gives Left 600 and Top 450.
            AssociatedObject.Left = p.X - AssociatedObject.ActualWidth / 2.0;
            AssociatedObject.Top = p.Y - AssociatedObject.ActualHeight / 2.0;
        }
    }
}
