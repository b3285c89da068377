/*
 * Validates that a value is a non-empty string recognised by PathUtilities.IsNetworkSharePath. The
 * WPF override turns the bool check into a ValidationResult that carries Message.
 */
namespace Client.Configuration.Cameras.Record.UI
{
    using System.Globalization;
    using System.Windows.Controls;
    using CA.Core.FileSystem;
    using CA.Core.IO;
    using Telvonex.UI.Mvvm.Validation;

    public class NetworkSharePathValidationRule : ValidationRule, IValidationRule
    {
        public NetworkSharePathValidationRule(string message)
        {
            this.Message = message; 
            // ErrorMessage is fixed at construction, while Message can be changed later; the WPF
            // result uses only Message.
            this.ErrorMessage = message;
        }

        public string Message { get; set; }

        public string ErrorMessage { get; }

        public override ValidationResult Validate(
          object value,
          CultureInfo cultureInfo)
        {
            return this.Validate(value) ? ValidationResult.ValidResult : new ValidationResult(false, this.Message);
        }

        public bool Validate(object value)
        {
            // A direct cast: a non-string value throws InvalidCastException, while null passes the
            // cast and then fails the emptiness check.
            string path = (string)value;
            return !string.IsNullOrEmpty(path) && PathUtilities.IsNetworkSharePath(path);
        }
    }
}
