/*
 * Validation rule that passes only when the value is a non-null string equal to the current
 * password; the password delegate is called on every Validate, so it sees the latest entry.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;
using System;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.SetPassword
{
    public class PasswordConfirmationValidator : IValidationRule 
    {
        private readonly Func<string> password;

        public PasswordConfirmationValidator(Func<string> password)
        {
            Parameter.RequiresNotNull(password);

            this.password = password;
        }

        public string ErrorMessage
        {
            get { return Properties.Resources.CameraManagement_SetPassword_Mismatch; }
        }

        public bool Validate(object value)
        {
            string passwordString = value as string;

            return passwordString != null && password() == passwordString;
        }
    }
}
