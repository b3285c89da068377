using System.Windows;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;
namespace Client.Recordings.Export.Private
{
    /// <summary>
    /// Validates whether a given password string contains only ASCII characters.
    /// Implements the <see cref="Telvonex.UI.Mvvm.Validation.IValidationRule"/> interface.
    /// </summary>
    public class OnlyAsciiPasswordValidator : IValidationRule
    {
        /// <summary>
        /// Validators are stateless; one instance can be shared across fields.
        /// </summary>
        public OnlyAsciiPasswordValidator()
        { }

        public string ErrorMessage => Resources.OnlyAsciiValidator_PasswordError;

        /// <summary>
        /// Validates the provided value to ensure it contains only ASCII characters.
        /// </summary>
        /// <param name="value">The string value to be validated.</param>
        /// <returns>True if the string contains only ASCII characters; otherwise, false.</returns>
        public bool Validate(object value)
        {
            // Non-string values, null included, fail validation instead of passing.
            if (value is not string str)
            {
                return false;
            }

            foreach (char c in str)
            {
                // 127 is the highest ASCII code; any UTF-16 unit above it fails the whole
                // password, including each half of a surrogate pair.
                if (c > 127)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
