using System;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Text must be an http or https address (http:// is taken when no scheme is written) of at most MaximumLength
    /// characters. ErrorMessage tells the failure of the last check: too long, unsupported scheme, or not an address.
    /// </summary>
    public class UriValidationRule : IValidationRule
    {
        private string errorMessage;
        private string failureMessage;

        public int MaximumLength { get; set; } = int.MaxValue;

        public string ErrorMessage
        {
            get => failureMessage ?? errorMessage;
            set => errorMessage = value;
        }

        public string TooLongUriMessage { get; set; }

        public string UnsupportedSchemeMessage { get; set; }

        public bool Validate(object value)
        {
            failureMessage = null;
            var text = (value as string)?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            if (text.Length > MaximumLength)
            {
                failureMessage = TooLongUriMessage;
                return false;
            }

            if (!Uri.TryCreate(text.Contains("://") ? text : "http://" + text, UriKind.Absolute, out var uri) || uri.Host.Length == 0)
            {
                return false;
            }

            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                failureMessage = UnsupportedSchemeMessage;
                return false;
            }

            return true;
        }
    }
}
