using System.Windows.Controls;


namespace Client.Configuration.ConnectedServices.RemoteAccess.Private.WebApps
{
    /// <summary>
    /// UI element to display list of available apps.
    /// </summary>
    internal partial class AvailableAppsControl : UserControl
    {
        public AvailableAppsControl()
        {
            // Loads the XAML; must run before any named element is touched.
            this.InitializeComponent();
        }
    }
}
