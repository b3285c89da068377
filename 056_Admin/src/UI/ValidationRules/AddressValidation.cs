/*
 * Rule for a single address. A null, non-string or empty value fails; any other string must pass
 * HostNameHelper.IsValidHostName.
 */
using System.Windows.Controls;
using Telvonex.Net;
using Telvonex.UI.Mvvm.Validation;

namespace Admin.UI.ValidationRules
{
    public class AddressValidation : IValidationRule
    {
        public string ErrorMessage => Properties.Resources.Validation_IncorrectAddress;

        public bool Validate(object value)
        {
            var stringValue = value as string;

            if (string.IsNullOrEmpty(stringValue))
            {
                return false;
            }

            return HostNameHelper.IsValidHostName(stringValue, false);
        }

    }
}
