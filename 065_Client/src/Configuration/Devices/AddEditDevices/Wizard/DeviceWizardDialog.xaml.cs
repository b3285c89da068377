/*
 * Code-behind for the device wizard window; it only loads its XAML-defined content.
 */
using Client.Common.RenderWindow;
using System.Windows.Markup;

namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    public partial class DeviceWizardDialog : ChromeWindow, IComponentConnector
    {
        public DeviceWizardDialog()
        {
            InitializeComponent();
        }
    }
}
