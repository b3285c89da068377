/*
 * Code-behind for the parameters wizard page; the constructor only builds the XAML-declared layout
 * through InitializeComponent.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Parameters
{
	#region Using directives

	using System.Windows.Controls;

	#endregion

	    internal partial class ParametersControl : UserControl
    {
		#region Constructors

		public ParametersControl()
		{
			InitializeComponent();
		}

		#endregion
	}
}
