/*
 * WPF validation rule that accepts a value only when it is a string that IPRanges.TryParse parses,
 * otherwise failing with the configurable Message; the parsed ranges are discarded.
 */
using System.Globalization;
using Client.Common.UI.ValidationRules;
using Telvonex.Net;
using System.Windows.Controls;

namespace Client.Management.AssignIP.UI
{
    public class IPRangeValidationRule : ValidationRule
    {
        public string Message { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (!Telvonex.Net.Range.IPRanges.TryParse(value as string, out _))
                return new ValidationResult(false, Message);
            return ValidationResult.ValidResult;
        }
    }
}
