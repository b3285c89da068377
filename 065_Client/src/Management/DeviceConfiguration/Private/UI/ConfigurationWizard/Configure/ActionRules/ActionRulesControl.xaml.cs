/*
 * Code-behind for the action-rules wizard page control; the constructor only loads the
 * XAML-defined layout through InitializeComponent.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.ActionRules
{
	#region Using directives

	using System.Windows.Controls;

	#endregion

	    internal partial class ActionRulesControl : UserControl
    {
		#region Constructors

		public ActionRulesControl()
		{
			InitializeComponent();
		}
		#endregion
	}
}
