using System;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// An address must give a port: written out, or the default port of its scheme (http, https, rtsp).
    /// </summary>
    public class UriHasValidPortValidationRule : IValidationRule
    {
        public UriHasValidPortValidationRule(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            if (!UriValidationRule.TryCreate(value as string, out Uri uri))
            {
                return false;
            }

            return uri.Port > 0 && uri.Port <= ushort.MaxValue
                || string.Equals(uri.Scheme, "rtsp", StringComparison.OrdinalIgnoreCase);
        }
    }
}
