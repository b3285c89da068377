/*
 * Reads and writes the client's proxy settings (type, address, port, bypass-locals flag and
 * exceptions) in the current user's registry hive. Every getter and setter opens its own accessor
 * through GetCurrentUserRoot, does a single read or write, and disposes it. No registry state is
 * kept between calls, so calls can come in any order. Getters pass the accessor's nullable results
 * through unchanged.
 */
namespace AcmConfig.RegistryAccess
{
    using CA.Core.ApplicationSettings;
    using CA.Core.Environments;
    using CA.Core.RegistryAccess;
    using Microsoft.Win32;
    using WindowsClientApi.Common.RegistryAccess.Acm;

    public class ClientRegistryAccessor : IClientProxySettings
    {
        public int? GetProxyType()
        {
            // The using block disposes the accessor right after the read. Each call reopens the
            // key, and no accessor outlives the call.
            using (var currentUserRoot = GetCurrentUserRoot())
            {
                return currentUserRoot.GetInteger(FensaRiaRegistryKeys.ProxyTypeKey);
            }
        }

        public void SetProxyType(int proxyType)
        {
            using (var currentUserRoot = GetCurrentUserRoot())
            {
                // The write goes through a fresh accessor opened on the same current-user path
                // that the matching getter reads.
                currentUserRoot.Set(FensaRiaRegistryKeys.ProxyTypeKey, proxyType);
            }
        }

        public string GetProxyAddress()
        {
            using (var currentUserRoot = GetCurrentUserRoot())
            {
                return currentUserRoot.GetString(FensaRiaRegistryKeys.ProxyAddressKey);
            }
        }

        public void SetProxyAddress(string proxyAddress)
        {
            using (var currentUserRoot = GetCurrentUserRoot())
            {
                currentUserRoot.Set(FensaRiaRegistryKeys.ProxyAddressKey, proxyAddress);
            }
        }

        public int? GetProxyPort()
        {
            using (var currentUserRoot = GetCurrentUserRoot())
            {
                return currentUserRoot.GetInteger(FensaRiaRegistryKeys.ProxyPortKey);
            }
        }

        public void SetProxyPort(int proxyPort)
        {
            using (var currentUserRoot = GetCurrentUserRoot())
            {
                currentUserRoot.Set(FensaRiaRegistryKeys.ProxyPortKey, proxyPort);
            }
        }

        public bool? GetProxyBypassLocals()
        {
            using (var currentUserRoot = GetCurrentUserRoot())
            {
                // The nullable result is returned unchanged.
                return currentUserRoot.GetBoolean(FensaRiaRegistryKeys.ProxyBypassLocalsKey);
            }
        }

        public void SetProxyBypassLocals(bool value)
        {
            using (var currentUserRoot = GetCurrentUserRoot())
            {
                currentUserRoot.Set(FensaRiaRegistryKeys.ProxyBypassLocalsKey, value);
            }
        }

        public string GetProxyExceptions()
        {
            using (var currentUserRoot = GetCurrentUserRoot())
            {
                return currentUserRoot.GetString(FensaRiaRegistryKeys.ProxyExceptionKey);
            }
        }

        public void SetProxyExceptions(string proxyExceptions)
        {
            using (var currentUserRoot = GetCurrentUserRoot())
            {
                currentUserRoot.Set(FensaRiaRegistryKeys.ProxyExceptionKey, proxyExceptions);
            }
        }

        /// <summary>
        /// The key path is built from the environment's company and product names. It uses the
        /// 64-bit view, so a 32-bit or a 64-bit process reaches the same key on 64-bit Windows. The
        /// accessor is given false here, while the server's root accessor is given true.
        /// </summary>
        private static OldRegistryAccessor GetCurrentUserRoot() =>
            new OldRegistryAccessor(RegistryHelper.CreateRegistryKey(
                RegistryHive.CurrentUser,
                RegistryView.Registry64,
                FensaRiaRegistryKeys.GetCurrentUserRegistryPathSegments(TelvonexEnvironment.CompanyName, TelvonexEnvironment.ProductName)
            ), false);
    }
}
