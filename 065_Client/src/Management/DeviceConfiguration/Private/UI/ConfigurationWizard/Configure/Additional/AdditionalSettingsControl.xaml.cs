/*
 * Code-behind for the additional-settings wizard page; the constructor only loads the XAML layout
 * with InitializeComponent.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Additional
{
	#region Using directives

	using System.Windows.Controls;

	#endregion

	    internal partial class AdditionalSettingsControl : UserControl
	{
		public AdditionalSettingsControl()
		{
			InitializeComponent();
		}
	}
}
