using System.Globalization;
using System.Net;
using System.Windows.Controls;
using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// An IPv4 or IPv6 address. Empty text is valid only with IsEmptyAllowed.
    /// </summary>
    public class IPAddressValidationRule : ValidationRule
    {
        public bool IsEmptyAllowed { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return IsEmptyAllowed ? ValidationResult.ValidResult : new ValidationResult(false, Resources.ValidationRuleMessage_EnterValidAddress);
            }

            return IPAddress.TryParse(text, out _) ? ValidationResult.ValidResult : new ValidationResult(false, Resources.ValidationRuleMessage_EnterValidAddress);
        }
    }
}
