namespace AcmAdminConsole
{
    /// <summary>
    /// This class is used to change ADM settings
    /// </summary>
    internal static class ServiceSettings
    {
        /// <summary>
        /// Set the telemetry
        /// </summary>
        /// <param name="value">New telemetry value</param>
        /// <returns>True if successful</returns>
        internal static bool SetTelemetry(string value)
        {
            bool telemetry;
            // bool.TryParse accepts only "true" or "false" in any letter case, so the "on|off"
            // shown in the usage text is rejected.
            if (!bool.TryParse(value, out telemetry))
            {
                return false;
            }

            Operations.SetTelemetry(telemetry);
            return true;
        }

        /// <summary>
        /// Set the port
        /// </summary>
        /// <param name="value">New port value</param>
        /// <returns>True if successful</returns>
        internal static bool SetPort(string value)
        {
            int port;
            // Any int parses, including 0 and negatives; values outside the Int32 range or
            // non-numeric text fail.
            if (!int.TryParse(value, out port))
            {
                return false;
            }

            Operations.SetServerPortNumber(port);
            return true;
        }

        /// <summary>
        /// Set the name
        /// </summary>
        /// <param name="value">New name value</param>
        /// <returns>True if successful</returns>
        internal static bool SetName(string value)
        {
            // Name, proxy address, user name, password, bypass list and directory always report
            // success, and an empty value is stored as is.
            Operations.SetServerFriendlyName(value);
            return true;
        }

        /// <summary>
        /// Set the proxy address
        /// </summary>
        /// <param name="address">The new address value</param>
        /// <returns>True if successful</returns>
        internal static bool SetProxyAddress(string address)
        {
            Operations.SetProxyHost(address);
            return true;
        }

        /// <summary>
        /// Set the proxy port
        /// </summary>
        /// <param name="value">The new port value</param>
        /// <returns>True if successful</returns>
        internal static bool SetProxyPort(string value)
        {
            // An empty proxy port is accepted as a no-op that leaves the stored value unchanged,
            // unlike the server port, which fails on empty text.
            if (!string.IsNullOrEmpty(value))
            {
                int port;
                if (!int.TryParse(value, out port))
                {
                    return false;
                }

                Operations.SetProxyPort(port);
            }

            return true;
        }

        /// <summary>
        /// Set the proxy user name
        /// </summary>
        /// <param name="username">The new username</param>
        /// <returns>True if successful</returns>
        internal static bool SetProxyUsername(string username)
        {
            Operations.SetProxyUsername(username);

            return true;
        }

        /// <summary>
        /// Set the proxy password
        /// </summary>
        /// <param name="password">The new password</param>
        /// <returns>True if successful</returns>
        internal static bool SetProxyPassword(string password)
        {
            Operations.SetProxyPassword(password);

            return true;
        }

        /// <summary>
        /// Set the proxy bypass flag
        /// </summary>
        /// <param name="value">The new bypass flag value</param>
        /// <returns>True if successful</returns>
        internal static bool SetBypassProxy(string value)
        {
            bool bypassProxy;
            // Same rule as telemetry: the value must be "true" or "false", not "on" or "off".
            if (!bool.TryParse(value, out bypassProxy))
            {
                return false;
            }

            Operations.SetProxyBypassLocals(bypassProxy);
            return true;
        }

        /// <summary>
        /// Set the proxy bypass list
        /// </summary>
        /// <param name="bypassList">The new bypass list</param>
        /// <returns>True if successful</returns>
        internal static bool SetBypassList(string bypassList)
        {
            Operations.SetProxyExceptions(bypassList);
            return true;
        }

        /// <summary>
        /// Set the backup count
        /// </summary>
        /// <param name="value">The new backup count</param>
        /// <returns>True if successful</returns>
        internal static bool SetBackupCount(string value)
        {
            int count;
            // Zero and negative counts pass this parse unchanged.
            if (!int.TryParse(value, out count))
            {
                return false;
            }

            Operations.SetBackupCount(count);
            return true;
        }

        /// <summary>
        /// Set the backup directory
        /// </summary>
        /// <param name="backupDir">The new backup directory</param>
        /// <returns>True if successful</returns>
        internal static bool SetBackupDir(string backupDir)
        {
            Operations.SetBackupDirectory(backupDir);

            return true;
        }

        /// <summary>
        /// Set the use web services flag
        /// </summary>
        /// <param name="value">The new value for the flag</param>
        /// <returns>True if successful</returns>
        internal static bool SetUseWebServices(string value)
        {
            bool useWebServices;
            if (!bool.TryParse(value, out useWebServices))
            {
                return false;
            }

            Operations.SetUseWebServices(useWebServices);
            return true;
        }

        /// <summary>
        /// Set the use ssl flag
        /// </summary>
        /// <param name="value">The new value for the flag</param>
        /// <returns>True if successful</returns>
        internal static bool SetUseSsl(string value)
        {
            bool useSsl;
            if (!bool.TryParse(value, out useSsl))
            {
                return false;
            }

            Operations.SetUseSsl(useSsl);
            return true;
        }

        /// <summary>
        /// Set the use metadata exchange flag
        /// </summary>
        /// <param name="value">The new value for the flag</param>
        /// <returns>True if successful</returns>
        internal static bool SetUseMetadataExchange(string value)
        {
            bool useMetadataExchange;
            if (!bool.TryParse(value, out useMetadataExchange))
            {
                return false;
            }

            Operations.SetUseMetadataExchange(useMetadataExchange);
            return true;
        }

        /// <summary>
        /// Set the web service port
        /// </summary>
        /// <param name="value">The new value for the port</param>
        /// <returns>True if successful</returns>
        internal static bool SetWebServicePort(string value)
        {
            // An empty web service port leaves the stored value unchanged and still reports
            // success.
            if (!string.IsNullOrEmpty(value))
            {
                int port;
                if (!int.TryParse(value, out port))
                {
                    return false;
                }

                Operations.SetWebServicePort(port);
            }

            return true;
        }
    }
}
