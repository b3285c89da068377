/*
 * Code-behind for a ChromeWindow dialog; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Common.RenderWindow;
using Client.Properties;

namespace Client.Configuration.Discovery.Private.AddDevices
{
	public partial class AddDeviceManuallyDialog : ChromeWindow
	{
		public AddDeviceManuallyDialog()
		{
			InitializeComponent();
		}
	}
}
