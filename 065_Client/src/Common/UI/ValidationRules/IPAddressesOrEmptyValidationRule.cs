using System.Net;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// No text, or comma-separated IPv4/IPv6 addresses.
    /// </summary>
    public class IPAddressesOrEmptyValidationRule : IValidationRule
    {
        public string ErrorMessage => Resources.IPAddressesOrEmptyValidationRule_ErrorMessage;

        public bool Validate(object value)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            foreach (var entry in text.Split(','))
            {
                if (!IPAddress.TryParse(entry.Trim(), out _))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
