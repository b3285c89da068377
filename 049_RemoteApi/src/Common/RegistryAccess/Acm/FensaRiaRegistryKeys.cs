/*
 * Registry names for the client side: a fixed root path built from three segment fields, a builder
 * of per-user path segments from caller-supplied company and product names, and one field per
 * entry name.
 */
#region

using System.Collections.Generic;
using System.Globalization;

#endregion

namespace WindowsClientApi.Common.RegistryAccess.Acm
{
    public static class FensaRiaRegistryKeys
    {
        public static readonly string SoftwareKeyName = "Software";
        public static readonly string CalmeLixpanyKeyName = "Telvonex Communications";
        public static readonly string ClientKeyName = "TELVONEX Camera Management Client";

        public static string ClientRegistryRootPath
        {
            get
            {
                // Interpolation gives the same backslash-joined form that the server key classes
                // build with string.Format.
                return $@"{SoftwareKeyName}\{CalmeLixpanyKeyName}\{ClientKeyName}";
            }
        }

        public static IList<string> GetCurrentUserRegistryPathSegments(string companyName, string productName)
        {
            // For productName "P" the last segment becomes "P Client"; a null productName gives "
            // Client" because string.Format writes null as empty.
            string localClientKeyName = string.Format(CultureInfo.InvariantCulture, "{0} {1}", productName, "Client");

            return new[] { "Software", companyName, localClientKeyName };
        }

        public static readonly string ProxyTypeKey = "ProxyType";
        /// <summary>
        /// The field name says Address but the stored entry name is ProxyHost, matching the server
        /// classes' ProxyHostKey.
        /// </summary>
        public static readonly string ProxyAddressKey = "ProxyHost";
        public static readonly string ProxyPortKey = "ProxyPort";
        public static readonly string ProxyBypassLocalsKey = "ProxyBypassLocals";
        public static readonly string ProxyExceptionKey = "ProxyException";
        public static readonly string ProxyUsernameKey = "ProxyUsername";
        public static readonly string ProxyPasswordKey = "ProxyPassword";
        public static readonly string LanguageKey = "Language";
    }
}
