/*
 * Validation rule for an address field. Null, empty or non-string values fail, and any other value
 * is checked with HostNameHelper.IsValidHostName.
 */
using System;
using Telvonex.Net;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Configuration.Devices.AddEditDevices.Validators
{
    public class AddressValidator:IValidationRule
    {
        public string ErrorMessage
        {
            get { return Resources.ValidationRuleMessage_EnterIPAddressOrHostName; }
        }

        public bool Validate(object value)
        {
            // The as cast turns a non-string value into null, which then fails.
            var address = value as string;
            if(String.IsNullOrEmpty(address))
                return false;
            return HostNameHelper.IsValidHostName(address, false);
        }
    }
}
