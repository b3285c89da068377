/*
 * Code-behind for the wizard summary view; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Summary
{
	internal partial class SummaryControl : UserControl
	{
		public SummaryControl()
		{
			InitializeComponent();
		}
	}
}
