using System.Windows.Controls;

namespace Client.Management.Acap.Private.UI.Devices
{
    /// <summary>
    /// Interaction logic for DeviceTable.xaml
    /// </summary>
    public partial class DeviceTable : UserControl
    {
        /// <summary>
        /// Code-behind only loads the compiled XAML markup for the device table.
        /// </summary>
        public DeviceTable()
        {
            InitializeComponent();
        }
    }
}
