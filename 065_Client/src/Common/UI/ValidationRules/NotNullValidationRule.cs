using System.Globalization;
using System.Windows.Controls;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A value must be chosen (not null); Message is the error shown otherwise.
    /// </summary>
    public class NotNullValidationRule : ValidationRule
    {
        public string Message { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return value != null ? ValidationResult.ValidResult : new ValidationResult(false, Message);
        }
    }
}
