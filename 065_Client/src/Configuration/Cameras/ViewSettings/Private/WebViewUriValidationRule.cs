using System.Globalization;
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;
using CA.Core.Views;
using Client.Properties;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// Validation rule class that is used for validating a web view URI.
    /// </summary>
    public class WebViewUriValidationRule : ValidationRule, IValidationRule
    {
        /// <summary>
        /// Gets or sets the error message parameter.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Validates a string value such as the URI.
        /// </summary>
        /// <param name="value">The string value to be validated.</param>
        /// <returns>True when the string is valid. Otherwise false.</returns>
        public bool Validate(object value)
        {
            // Uses the current culture and reduces the result to a bool, which drops the error
            // message.
            return Validate(value, CultureInfo.CurrentCulture).IsValid;
        }

        /// <summary>
        /// Validates a string value such as the URI.
        /// </summary>
        /// <param name="value">The string value to be validated.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns>True when the string is valid. Otherwise false.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string uriErrorMessage;
            // A non-string value reaches the validator as null.
            var uriValidationResult = WebViewUriValidator.Validate(value as string, out uriErrorMessage);

            // The validator's own message is not used; only the result code selects a localized
            // message.
            switch (uriValidationResult)
            {
                case WebViewUriValidator.UriValidationResultCode.Success:
                    return new ValidationResult(true, string.Empty);
                case WebViewUriValidator.UriValidationResultCode.UriStringTooLong:
                    return new ValidationResult(false, Resources.ValidationRuleMessage_UrlIsTooLong);
                // Any other result code, including codes added later, maps to the generic "not
                // valid" message.
                default:
                    return new ValidationResult(false, Resources.ValidationRuleMessage_UrlIsNotValid);
            }
        }
    }
}
