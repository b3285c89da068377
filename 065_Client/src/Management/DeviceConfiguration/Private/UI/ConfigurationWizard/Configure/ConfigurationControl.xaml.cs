/*
 * Code-behind for the wizard's configuration page view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure
{
	internal partial class ConfigurationControl : UserControl
	{
		public ConfigurationControl()
		{
			InitializeComponent();
		}
	}
}
