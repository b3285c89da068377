/*
 * Client registry names: the three segment names are private constants, so outside code reaches
 * them only through ClientRegistryRootPath. Both segment builders return Software followed by the
 * caller's company and product names unchanged.
 */
#region

using System.Collections.Generic;
using System.Globalization;

#endregion

namespace WindowsClientApi.Common.RegistryAccess.Acs
{
    public static class AcsClientRegistryKeys
    {
        private const string SoftwareKeyName = "Software";
        private const string CalmeLixpanyKeyName = "Telvonex Communications";
        private const string ServerKeyName = "PribeVo";

        public static string ClientRegistryRootPath
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, @"{0}\{1}\{2}", SoftwareKeyName, CalmeLixpanyKeyName, ServerKeyName);
            }
        }

        public static IList<string> GetLocalMachineRegistryPathSegments(string companyName, string productName)
        {
            // Returns the same three segments as GetCurrentUserRegistryPathSegments below; unlike
            // the server builder, no suffix is added to productName.
            return new[] { SoftwareKeyName, companyName, productName };
        }

        public static IList<string> GetCurrentUserRegistryPathSegments(string companyName, string productName)
        {
            return new[] { SoftwareKeyName, companyName, productName };
        }

        public static readonly string LanguageKey = "Language";
        public static readonly string ProxyTypeKey = "ProxyType";
        public static readonly string ProxyAddressKey = "ProxyHost";
        public static readonly string ProxyPortKey = "ProxyPort";
        public static readonly string ProxyBypassLocalsKey = "ProxyBypassLocals";
        public static readonly string ProxyExceptionKey = "ProxyException";
        /// <summary>
        /// Unlike the other client key class, this one has no proxy user name or password entries.
        /// </summary>
        public static readonly string RmrRootKey = "RmrRoot";
    }
}
