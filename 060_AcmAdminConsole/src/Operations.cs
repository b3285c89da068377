namespace AcmAdminConsole
{
    using AcmAdminConsole.RegistryAccess;
    using CA.Core.ApplicationSettings;
    using CA.Core.Diagnostics;

    /// <summary>
    /// Used to set the operational settings of the ADM
    /// </summary>
    public static class Operations
    {
        /// <summary>
        /// Set the telemetry value
        /// </summary>
        /// <param name="telemetryEnabled">New telemetry value</param>
        public static void SetTelemetry(bool telemetryEnabled)
        {
            // Every setter here writes straight through to the registry accessor; none checks
            // range or format.
            ConsoleRegistry.Server.SetTelemetry(telemetryEnabled);
        }

        /// <summary>
        /// Set the port number
        /// </summary>
        /// <param name="port">New port number</param>
        public static void SetServerPortNumber(int port)
        {
            // Stored as the port number base; the value is not checked against the valid port
            // range.
            ConsoleRegistry.Server.SetPortNumberBase(port);
        }

        /// <summary>
        /// Set the server name
        /// </summary>
        /// <param name="serverFriendlyName">New server name</param>
        public static void SetServerFriendlyName(string serverFriendlyName)
        {
            ConsoleRegistry.Server.SetServerFriendlyName(serverFriendlyName);
        }

        /// <summary>
        /// Set the proxy type
        /// </summary>
        /// <param name="proxyType">New proxy type</param>
        public static void SetProxyType(Telvonex.Net.ProxyType proxyType)
        {
            // The enum is stored as its integer value, so reordering or renumbering ProxyType
            // changes what existing registry values mean.
            ConsoleRegistry.Server.SetProxyType((int)proxyType);
        }

        /// <summary>
        /// Set the proxy host
        /// </summary>
        /// <param name="proxyHost">New proxy host</param>
        public static void SetProxyHost(string proxyHost)
        {
            // Host, user name, password and bypass list are passed on as given, including empty
            // strings.
            ConsoleRegistry.Server.SetProxyHost(proxyHost);
        }

        /// <summary>
        /// Set the proxy port
        /// </summary>
        /// <param name="proxyPort">New proxy port</param>
        public static void SetProxyPort(int proxyPort)
        {
            ConsoleRegistry.Server.SetProxyPort(proxyPort);
        }

        /// <summary>
        /// Set the proxy user name
        /// </summary>
        /// <param name="proxyUsername">New user name</param>
        public static void SetProxyUsername(string proxyUsername)
        {
            ConsoleRegistry.Server.SetProxyUsername(proxyUsername);
        }

        /// <summary>
        /// Set the proxy password
        /// </summary>
        /// <param name="proxyPassword">New proxy password</param>
        public static void SetProxyPassword(string proxyPassword)
        {
            ConsoleRegistry.Server.SetProxyPassword(proxyPassword);
        }

        /// <summary>
        /// Set the proxy bypass list
        /// </summary>
        /// <param name="proxyExceptions">New proxy bypass list</param>
        public static void SetProxyExceptions(string proxyExceptions)
        {
            ConsoleRegistry.Server.SetProxyExceptions(proxyExceptions);
        }

        /// <summary>
        /// Enable or disable the proxy bypass for locals
        /// </summary>
        /// <param name="proxyBypassLocals">New bypass local value</param>
        public static void SetProxyBypassLocals(bool proxyBypassLocals)
        {
            ConsoleRegistry.Server.SetProxyBypassLocals(proxyBypassLocals);
        }

        /// <summary>
        /// Set the backup count
        /// </summary>
        /// <param name="backupCount">New backup count</param>
        public static void SetBackupCount(int backupCount)
        {
            // Zero and negative counts are passed on unchecked, although the usage text asks for a
            // number greater than 0.
            ConsoleRegistry.Server.SetBackupCount(backupCount);
        }

        /// <summary>
        /// Set the backup directory
        /// </summary>
        /// <param name="backupDirectory">New backup directory</param>
        public static void SetBackupDirectory(string backupDirectory)
        {
            ConsoleRegistry.Server.SetBackupDirectory(backupDirectory);
        }

        /// <summary>
        /// Enable or disable the web services
        /// </summary>
        /// <param name="useWebServices">New use web services value</param>
        public static void SetUseWebServices(bool useWebServices)
        {
            // The web service, SSL, metadata exchange and web service port setters have no
            // matching option in the command table, so the console never reaches them.
            ConsoleRegistry.Server.SetUseWebServices(useWebServices);
        }

        /// <summary>
        /// Enable or disable the ssl
        /// </summary>
        /// <param name="useSsl">New use ssl value</param>
        public static void SetUseSsl(bool useSsl)
        {
            ConsoleRegistry.Server.SetUseSsl(useSsl);
        }

        /// <summary>
        /// Enable or disable the metadata exchange
        /// </summary>
        /// <param name="useMetadataExchange">New use metadata exchange value</param>
        public static void SetUseMetadataExchange(bool useMetadataExchange)
        {
            ConsoleRegistry.Server.SetUseMetadataExchange(useMetadataExchange);
        }

        /// <summary>
        /// Set the web service port
        /// </summary>
        /// <param name="webServicePort">New web service port</param>
        public static void SetWebServicePort(int webServicePort)
        {
            // The web service port is written without a range check.
            ConsoleRegistry.Server.SetWebServicePort(webServicePort);
        }
    }
}
