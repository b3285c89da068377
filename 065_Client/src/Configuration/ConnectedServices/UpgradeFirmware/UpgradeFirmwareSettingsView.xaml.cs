/*
 * Code-behind for the firmware upgrade settings view; its constructor only builds the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.UpgradeFirmware
{
    /// <summary>
    /// Interaction logic for UpgradeFirmwareSettingsView.xaml
    /// </summary>
    public partial class UpgradeFirmwareSettingsView
    {
        public UpgradeFirmwareSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
