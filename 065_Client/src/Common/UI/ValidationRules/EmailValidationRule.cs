using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// An e-mail address: one @, a name before it and a domain with a dot after it, no blanks.
    /// Empty text is valid only with IsAllowEmptyString.
    /// </summary>
    public class EmailValidationRule : ValidationRule, IValidationRule
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.CultureInvariant);

        public bool IsAllowEmptyString { get; set; }

        public string ErrorMessage => Resources.ValidationRuleMessage_EnterValidEmailAddress;

        public bool Validate(object value)
        {
            return Validate(value, CultureInfo.CurrentCulture).IsValid;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return IsAllowEmptyString ? ValidationResult.ValidResult : new ValidationResult(false, ErrorMessage);
            }

            return EmailPattern.IsMatch(text) ? ValidationResult.ValidResult : new ValidationResult(false, ErrorMessage);
        }
    }
}
