/*
 * Code-behind for a rule wizard page: Rule and OwnerWindow are stored in dependency properties so
 * XAML can bind them, the header text comes from resources, and IsValid hands the page to
 * DataBindingHelper.ValidateAndUpdate.
 */
using System.Windows;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.UI.Wizard
{
	public partial class DetailsPage : WizardPage
	{
		#region [Constructors]

		public DetailsPage()
		{
			InitializeComponent();
		}

		#endregion

		#region [Dependency properties]

		/// <summary>
		/// Stored in RuleProperty, registered further down; static fields are initialized before
		/// any instance exists, so their order does not matter.
		/// </summary>
		public override RuleModel Rule
		{
			get { return (RuleModel)GetValue(RuleProperty); }
			set { SetValue(RuleProperty, value); }
		}

		public static readonly DependencyProperty OwnerWindowProperty =
		DependencyProperty.Register("OwnerWindow", typeof(Window), typeof(DetailsPage));

		public override Window OwnerWindow
		{
			get { return (Window)GetValue(OwnerWindowProperty); }
			set { SetValue(OwnerWindowProperty, value); }
		}

		public static readonly DependencyProperty RuleProperty =
			DependencyProperty.Register("Rule", typeof(RuleModel), typeof(DetailsPage));

		#endregion

		public override string Header { get => Properties.Resources.DetailsPage_Header; }

		public override bool IsValid
		{
			get
			{
				// Its boolean result is returned as it is.
				if (DataBindingHelper.ValidateAndUpdate(false, this))
					return true;

				return false;
			}
		}
	}
}
