using System.Globalization;
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;

namespace Telvonex.UI.Controls.Binding
{
    /// <summary>
    /// Accepts a whole number from MinValue to MaxValue inclusive; anything else gives Message.
    /// Serves both WPF bindings and view-model validators (IValidationRule).
    /// </summary>
    public class NumericRangeValidationRule : ValidationRule, IValidationRule
    {
        public int MinValue { get; set; } = int.MinValue;

        public int MaxValue { get; set; } = int.MaxValue;

        public string Message { get; set; }

        public string ErrorMessage => this.Message;

        public bool Validate(object value) => this.Validate(value, CultureInfo.CurrentCulture).IsValid;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value != null
                && int.TryParse(value.ToString(), NumberStyles.Integer, cultureInfo, out var number)
                && number >= this.MinValue
                && number <= this.MaxValue)
            {
                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, this.Message);
        }
    }
}
