/*
 * Holds the HTTPS trigger view's code-behind and a validation rule that accepts only non-blank
 * text made of ASCII letters, digits, underscores and hyphens.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Https
{
	public class AlphaNumericalValidationRule : IValidationRule
	{
		public AlphaNumericalValidationRule(string errorMessage)
		{
			ErrorMessage = errorMessage;
		}

		public string ErrorMessage { get; }

		public bool Validate(object value)
		{
			var str = value as string;

			// Null, empty and whitespace-only input fails here, so the regex's `*` never gets to
			// accept an empty string.
			if (string.IsNullOrWhiteSpace(str))
			{
				return false;
			}

			// A value such as "door-1_A" passes. "door 1" fails because of the space.
			Regex r = new Regex("^[A-Za-z0-9_-]*$");

			return r.IsMatch(str);
		}
	}

	public partial class HttpsTriggerView : UserControl
	{
		public HttpsTriggerView()
		{
			InitializeComponent();
		}
	}
}
