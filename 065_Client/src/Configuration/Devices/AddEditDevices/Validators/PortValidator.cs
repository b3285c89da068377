/*
 * Validation rule for a port field. The text must parse as an int in the range 1 to 65535, both
 * ends included.
 */
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;
using System;

namespace Client.Configuration.Devices.AddEditDevices.Validators
{
    public class PortValidator:IValidationRule
    {
        private const int MinValue = 1 ;
        private const int MaxValue = 65535;

        public string ErrorMessage
        {
            get { return Resources.ValidationRuleMessage_EnterPort; }
        }

        public bool Validate(object value)
        {
            var text = value as string;
            if (String.IsNullOrEmpty(text))
                return false;
            int port;
            // TryParse rejects non-numeric and overflowing text. For example, "0" and "70000" fail
            // the range check, while "8080" passes.
            if (!int.TryParse(text, out port))
                return false;

            return port >= MinValue && port <= MaxValue;
        }
    }
}
