namespace CA.Core.Common
{
    using System;
    using Microsoft.Win32;
    using Telvonex.Core.Logging;

    /// <summary>
    /// The HTTP proxy of the user's Internet options (the registry of Internet Settings): ProxyEnable and
    /// ProxyServer, either "host:port" for every protocol or "http=host:port;https=...".
    /// </summary>
    public static class ProxyHelper
    {
        private const string InternetSettingsKey = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";

        /// <summary>
        /// The proxy for HTTP, or null when none is set (or the settings can't be read).
        /// </summary>
        public static Uri GetIeHttpProxyUri()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(InternetSettingsKey))
                {
                    if (key == null || !(key.GetValue("ProxyEnable") is int enabled) || enabled == 0)
                    {
                        return null;
                    }

                    return ParseHttpProxy(key.GetValue("ProxyServer") as string);
                }
            }
            catch (Exception exception) when (!(exception is OutOfMemoryException))
            {
                Log.Warn("Could not read the Internet options proxy: {0}", exception.Message);
                return null;
            }
        }

        internal static Uri ParseHttpProxy(string proxyServer)
        {
            if (string.IsNullOrWhiteSpace(proxyServer))
            {
                return null;
            }

            var address = proxyServer.Trim();
            if (address.Contains("="))
            {
                address = null;
                foreach (var entry in proxyServer.Split(';'))
                {
                    var parts = entry.Split(new[] { '=' }, 2);
                    if (parts.Length == 2 && parts[0].Trim().Equals("http", StringComparison.OrdinalIgnoreCase))
                    {
                        address = parts[1].Trim();
                    }
                }

                if (string.IsNullOrEmpty(address))
                {
                    return null;
                }
            }

            if (!address.Contains("://"))
            {
                address = "http://" + address;
            }

            return Uri.TryCreate(address, UriKind.Absolute, out var uri) ? uri : null;
        }
    }
}
