/*
 * Stores the client's proxy settings as paired getters and setters over values in the current
 * user's registry key for the company and product. Each call opens its own key through
 * GetCurrentUserRoot, does one read or write, and disposes the key when the using block ends, so
 * no handle is held between calls and no state is shared across calls. The two remote-access
 * members do not touch the registry and return fixed values.
 */
using CA.Core.ApplicationSettings;
using CA.Core.Environments;
using CA.Core.RegistryAccess;
using Microsoft.Win32;
using WindowsClientApi.Common.RegistryAccess.Acm;

namespace AcmConfig.RegistryAccess
{
    /// <summary>
    /// One class serves both settings interfaces. Only the proxy members are backed by registry
    /// values.
    /// </summary>
    public class ClientRegistryAccessor :
        IClientProxySettings,
        IRmrSettings
    {
        /// <summary>
        /// The result is nullable, unlike the int that SetProxyType takes, so callers must handle a
        /// result with no value.
        /// </summary>
        public int? GetProxyType()
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                return rootKey.GetInteger(FensaRiaRegistryKeys.ProxyTypeKey);
            }
        }

        public void SetProxyType(int proxyType)
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                rootKey.Set(FensaRiaRegistryKeys.ProxyTypeKey, proxyType);
            }
        }

        public string GetProxyAddress()
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                return rootKey.GetString(FensaRiaRegistryKeys.ProxyAddressKey);
            }
        }

        /// <summary>
        /// The address, username, password and exception list are all stored as strings, each under
        /// its own key name. The password is written as the caller passes it.
        /// </summary>
        public void SetProxyAddress(string proxyAddress)
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                rootKey.Set(FensaRiaRegistryKeys.ProxyAddressKey, proxyAddress);
            }
        }

        public int? GetProxyPort()
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                return rootKey.GetInteger(FensaRiaRegistryKeys.ProxyPortKey);
            }
        }

        public void SetProxyPort(int proxyPort)
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                rootKey.Set(FensaRiaRegistryKeys.ProxyPortKey, proxyPort);
            }
        }

        public string GetProxyUsername()
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                return rootKey.GetString(FensaRiaRegistryKeys.ProxyUsernameKey);
            }
        }

        public void SetProxyUsername(string proxyUsername)
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                rootKey.Set(FensaRiaRegistryKeys.ProxyUsernameKey, proxyUsername);
            }
        }

        public string GetProxyPassword()
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                return rootKey.GetString(FensaRiaRegistryKeys.ProxyPasswordKey);
            }
        }

        public void SetProxyPassword(string proxyPassword)
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                rootKey.Set(FensaRiaRegistryKeys.ProxyPasswordKey, proxyPassword);
            }
        }

        /// <summary>
        /// Like the other getters, this uses a nullable type. A stored value of false and a result
        /// with no value are different cases for the caller.
        /// </summary>
        public bool? GetProxyBypassLocals()
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                return rootKey.GetBoolean(FensaRiaRegistryKeys.ProxyBypassLocalsKey);
            }
        }

        public void SetProxyBypassLocals(bool value)
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                rootKey.Set(FensaRiaRegistryKeys.ProxyBypassLocalsKey, value);
            }
        }

        public string GetProxyExceptions()
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                return rootKey.GetString(FensaRiaRegistryKeys.ProxyExceptionKey);
            }
        }

        public void SetProxyExceptions(string proxyExceptions)
        {
            using (var rootKey = GetCurrentUserRoot())
            {
                rootKey.Set(FensaRiaRegistryKeys.ProxyExceptionKey, proxyExceptions);
            }
        }

        /// <summary>
        /// Reads nothing from the registry and always returns the same fixed value.
        /// </summary>
        public string GetRmrRoot()
        {
            return "";
        }

        /// <summary>
        /// Always reports false and ignores any stored setting.
        /// </summary>
        public bool GetIsSraEnableLocal()
        {
            return false;
        }

        /// <summary>
        /// Builds a fresh accessor on each call. Every caller must dispose it, which each member
        /// here does with a using block.
        /// </summary>
        private static OldRegistryAccessor GetCurrentUserRoot()
        {
            // The path segments come from the company and product names of the running
            // environment. Changing either name moves every value this class reads or writes.
            var registryKeys = FensaRiaRegistryKeys.GetCurrentUserRegistryPathSegments(TelvonexEnvironment.CompanyName, TelvonexEnvironment.ProductName);
            // The key is opened in the 64-bit registry view, so a 32-bit process still reaches the
            // same location as a 64-bit one.
            RegistryKey registryKey = RegistryHelper.CreateRegistryKey(RegistryHive.CurrentUser, RegistryView.Registry64, registryKeys);
            return new OldRegistryAccessor(registryKey, false);
        }
    }
}
