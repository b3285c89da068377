/*
 * Code-behind for the app list control; the constructor only loads the layout defined in XAML
 * through InitializeComponent.
 */
namespace Client.Configuration.MyTelvonex.RemoteAccess.Private.WebApps
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AvailableAppsControl.xaml
    /// </summary>
    internal partial class AvailableAppsControl : UserControl
    {
        public AvailableAppsControl()
        {
            this.InitializeComponent();
        }
    }
}
