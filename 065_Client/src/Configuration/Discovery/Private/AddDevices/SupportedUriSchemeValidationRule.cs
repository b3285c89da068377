using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// An address typed with a scheme must use one of the given schemes; one without a scheme passes (it is taken as
    /// http). With acceptOnlySchemeAndAuthority the address may carry nothing after the authority.
    /// </summary>
    public class SupportedUriSchemeValidationRule : IValidationRule
    {
        private readonly bool acceptOnlySchemeAndAuthority;
        private readonly IReadOnlyList<string> schemes;

        public SupportedUriSchemeValidationRule(string errorMessage, bool acceptOnlySchemeAndAuthority, IEnumerable<string> schemes)
        {
            ErrorMessage = errorMessage;
            this.acceptOnlySchemeAndAuthority = acceptOnlySchemeAndAuthority;
            this.schemes = schemes.ToList();
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            if (!(value is string text) || !text.Contains("://"))
            {
                return true;
            }

            if (!UriValidationRule.TryCreate(text, out Uri uri) || !schemes.Contains(uri.Scheme, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }

            return !acceptOnlySchemeAndAuthority || (uri.AbsolutePath == "/" && uri.Query.Length == 0);
        }
    }
}
