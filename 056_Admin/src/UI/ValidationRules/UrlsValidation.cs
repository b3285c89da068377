/*
 * Checks a semicolon-separated list of host names, where null or empty input is valid. Each '*' is
 * replaced with '1' so wildcard entries can pass the host-name check.
 */
using System;
using System.Linq;
using Telvonex.Net;
using Telvonex.UI.Mvvm.Validation;

namespace Admin.UI.ValidationRules
{
    public class UrlsValidation : IValidationRule
    {
        public string ErrorMessage => Properties.Resources.ValidationRuleMessage_EnterMultipleValidAddresses;

        public bool Validate(object value)
        {
            var stringValue = value as string;

            if (string.IsNullOrEmpty(stringValue))
            {
                return true;
            }

            stringValue = stringValue.Replace("*", "1");
            var stringValues = stringValue.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            // Reached for input like ";;", which has text but no entries after splitting.
            if (!stringValues.Any())
            {
                return false;
            }

            return stringValues.All(address => HostNameHelper.IsValidHostName(address, false));
            
        }
    }
}
