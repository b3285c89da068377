/*
 * Validation rule that passes only when the checked value is a string equal to the password
 * supplied by the delegate. The delegate is called on every validation, so the comparison always
 * uses the latest password. A null or non-string value fails, and so does any value when the
 * delegate returns null.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Management.DevicePassword.Internal.Validators
{
    public class PasswordConfirmationValidator : IValidationRule
    {
        private readonly Func<string> password; 

        /// <summary>
        /// Creates a new PasswordConfirmationValidator.
        /// </summary>
        /// <param name="password">Provides the password to compare against.</param>
        public PasswordConfirmationValidator(Func<string> password)
        {
            Parameter.RequiresNotNull(password);
            this.password = password;
        }

        #region Implementation of IValidationRule

        public string ErrorMessage => Resources.CameraManagement_SetPassword_Mismatch;

        public bool Validate(object value)
        {
            var stringValue = value as string;
            return stringValue != null && password() == stringValue;
        }

        #endregion
    }
}
