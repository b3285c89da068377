/*
 * Code-behind of the window that shows a view page on a monitor screen. It closes through the
 * monitor service either when its own close command runs or when the main application window
 * starts closing.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls.Dockable;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    public partial class MonitorWindow
    {
        private IMonitorService monitorService;

        public MonitorWindow()
        {
            this.InitializeComponent();
            monitorService = ServiceLocator.Get<IMonitorService>();
        }

        public ViewPage ViewPage { get { return ViewPageContainerControl.ViewPage; } }
        public HotspotViewFrameViewModel HotspotViewFrame { get { return ViewPage == null ? null : ViewPage.HotspotViewFrame; } }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.MainWindow.Closing += OnMainWindowClosing;
        }

        private void OnExecuteClose(object sender, ExecutedRoutedEventArgs e)
        {
            // Unsubscribing first keeps a later close of the main window from calling CloseWindow
            // again for this already closed window.
            System.Windows.Application.Current.MainWindow.Closing -= OnMainWindowClosing;
            monitorService.CloseWindow(this, false);
        }

        private void OnMainWindowClosing(object sender, CancelEventArgs e)
        {
            monitorService.CloseWindow(this, true);
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Gives the clicked panel keyboard focus before the press is handled further.
            var panel = (DockablePanel)sender;
            panel.Focus();
        }
    }
}
