using System;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// Text must be an address: an absolute URI, or a host (with port) that becomes one with http:// in front. With
    /// acceptOnlySchemeAndAuthority nothing may follow the authority (no path, query or fragment).
    /// </summary>
    public class UriValidationRule : IValidationRule
    {
        private readonly bool acceptOnlySchemeAndAuthority;

        public UriValidationRule(string errorMessage, bool acceptOnlySchemeAndAuthority = false)
        {
            ErrorMessage = errorMessage;
            this.acceptOnlySchemeAndAuthority = acceptOnlySchemeAndAuthority;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            if (!TryCreate(value as string, out Uri uri))
            {
                return false;
            }

            return !acceptOnlySchemeAndAuthority || (uri.AbsolutePath == "/" && uri.Query.Length == 0 && uri.Fragment.Length == 0);
        }

        internal static bool TryCreate(string text, out Uri uri)
        {
            uri = null;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            text = text.Trim();
            return Uri.TryCreate(text.Contains("://") ? text : "http://" + text, UriKind.Absolute, out uri) && uri.Host.Length > 0;
        }
    }
}
