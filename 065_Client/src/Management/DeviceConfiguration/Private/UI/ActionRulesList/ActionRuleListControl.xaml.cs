/*
 * Code-behind for a WPF user control; its constructor only builds the visual tree declared in the
 * control's XAML through InitializeComponent.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ActionRulesList
{
	#region Using directives

	using System.Windows.Controls;

	#endregion

	/// <summary>
	/// Interaction logic for ActionRuleListControl.
	/// </summary>
	internal partial class ActionRuleListControl : UserControl
	{
		#region Constructors

		public ActionRuleListControl()
		{
			InitializeComponent();
		}

		#endregion
	}
}
