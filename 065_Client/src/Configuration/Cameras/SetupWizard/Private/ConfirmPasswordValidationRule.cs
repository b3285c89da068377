/*
 * A validation rule that passes only when the entered value equals the password from the supplied
 * delegate, compared ordinally and case-sensitively. The delegate is called on every validation,
 * so later edits to the expected password are taken into account.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Configuration.Cameras.SetupWizard.Private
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
            get
            {
                return Resources.SetupWizard_InvalidPassword;
            }
        }

        public bool Validate(object value)
        {
            // A non-string value throws on the cast; null matches only when the expected password
            // is also null.
            var password = (string)value;
            return string.Equals(password, this.expectedPassword(), StringComparison.Ordinal);
        }
    }
}
