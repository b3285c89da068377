namespace Client.Application.ApplicationWindow
{
    using Telvonex.UI.Components.ContentManagement;
    using Client.Application.MainWindow.Private;
    using Client.Application.MainWindow.Private.Views;
    using Client.Application.MainWindow;
    using Client.Application.TaskPanel.Private;
    using Client.Common.RenderWindow;
    using Client.Common.Telemetry;
    using Client.Common.UI.Contracts;
    using System.Windows;

    public partial class AcsMainWindow : MediaChromeWindow
    {
        public AcsMainWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Clears Topmost once the window has loaded, so any topmost state set before showing lasts
        /// only until load.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Topmost = false;
        }
    }
}
