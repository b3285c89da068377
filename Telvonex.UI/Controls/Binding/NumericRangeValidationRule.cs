using System.Globalization;
using System.Windows.Controls;

namespace Telvonex.UI.Controls.Binding
{
    /// <summary>
    /// Accepts a whole number from MinValue to MaxValue inclusive; anything else gives Message.
    /// </summary>
    public class NumericRangeValidationRule : ValidationRule
    {
        public int MinValue { get; set; } = int.MinValue;

        public int MaxValue { get; set; } = int.MaxValue;

        public string Message { get; set; }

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
