using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Rules.RuleHandling.Data;

namespace Client.Configuration.Rules.RuleHandling.UI.Wizard
{
	/// <summary>
	/// One page of the rule wizard: it edits the wizard's rule and tells its header and whether its input is valid.
	/// </summary>
	public abstract class WizardPage : UserControl
	{
		public abstract RuleModel Rule { get; set; }

		public abstract Window OwnerWindow { get; set; }

		public abstract string Header { get; }

		public abstract bool IsValid { get; }
	}
}
