using System;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Text, where given, must be a full http or https address (scheme written out, with a host). No text passes.
    /// </summary>
    public class StrictUriValidationRule : IValidationRule
    {
        public string ErrorMessage { get; set; }

        public bool Validate(object value)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            return Uri.TryCreate(text, UriKind.Absolute, out var uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                && uri.Host.Length > 0;
        }
    }
}
