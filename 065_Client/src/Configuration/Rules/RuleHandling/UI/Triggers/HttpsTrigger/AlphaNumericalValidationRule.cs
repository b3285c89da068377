/*
 * Rejects null, non-string and blank values, and accepts only names made of ASCII letters, digits,
 * underscores and hyphens.
 */
using System.Text.RegularExpressions;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.HttpsTrigger
{
    public class AlphaNumericalValidationRule : IValidationRule
    {
        public AlphaNumericalValidationRule(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            string str = value as string;
            if (string.IsNullOrWhiteSpace(str))
            {
                return false;
            }

            // For example "Door_1-A" passes, while "Door 1" fails because of the space.
            var regex = new Regex(@"^[A-Za-z0-9_-]*$");
            return regex.IsMatch(str);
        }
    }
}
