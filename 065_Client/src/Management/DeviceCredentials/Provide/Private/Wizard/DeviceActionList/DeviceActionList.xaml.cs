/*
 * Code-behind for the device action list page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.DeviceActionList
{
    internal partial class DeviceActionList : UserControl
    {
        public DeviceActionList()
        {
            InitializeComponent();
        }
    }
}
