/*
 * Code-behind for the device action list page, which only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.DeviceActionList
{
	internal partial class DeviceActionList : UserControl
	{
		public DeviceActionList()
		{
			InitializeComponent();
		}
	}
}
