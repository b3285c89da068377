/*
 * Validation rule that passes only when the value equals the string returned by the supplied
 * function, compared ordinally and so case-sensitively.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Discovery.Private.AddDevices.Wizard.Password
{
    public class ConfirmPasswordValidationRule : IValidationRule
    {
        private readonly Func<string> expectedPassword;

        public ConfirmPasswordValidationRule(Func<string> expectedPassword)
        {
            Parameter.RequiresNotNull(expectedPassword);
            this.expectedPassword = expectedPassword;
        }

        public string ErrorMessage
        {
            get { return Resources.SetupWizard_InvalidPassword; }
        }

        public bool Validate(object value)
        {
            // The expected value is read on each call, so it follows later edits; two nulls
            // compare equal, and a value that is not a string throws on the cast.
            string valueString = (string)value;
            return string.Equals(valueString, expectedPassword(), StringComparison.Ordinal);
        }
    }
}
