/*
 * Code-behind for the device table control, which only loads its XAML.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DeviceTable.xaml
    /// </summary>
    public partial class DeviceTable : UserControl
    {
        /// <summary>
        /// Builds the control from its XAML markup.
        /// </summary>
        public DeviceTable()
        {
            this.InitializeComponent();
        }
    }
}
