using Telvonex.Net;

namespace Admin.Data
{
    /// <summary>
    /// Settings passed as a whole to BuildConsoleParameters for the helper console. No value is
    /// checked here: ports are plain integers with no range enforced, while ProxyPort and
    /// BackupCount are nullable, unlike ServerPort, and may be left unset.
    /// </summary>
    public class ServerSettings
    {
        /// <summary>
        /// Gets or sets the friendly name of the server.
        /// </summary>
        public string ServerFriendlyName { get; set; }

        /// <summary>
        /// Gets or sets the port on which the server should listen.
        /// </summary>
        public int ServerPort { get; set; }

        /// <summary>
        /// Gets or sets the type of proxy to use.
        /// </summary>
        public ProxyType ProxyType { get; set; }

        /// <summary>
        /// Gets or sets the proxy host.
        /// </summary>
        public string Proxy { get; set; }

        /// <summary>
        /// Gets or sets the port for the proxy.
        /// </summary>
        public int? ProxyPort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether local network names will bypass the proxy.
        /// </summary>
        public bool ProxyBypass { get; set; }

        /// <summary>
        /// Gets or sets unresolved network names that will still bypass the proxy.
        /// </summary>
        public string ProxyExceptions { get; set; }

        /// <summary>
        /// Gets or sets the directory used during backup and restore.
        /// </summary>
        public string BackupDir { get; set; }

        /// <summary>
        /// Gets or sets the number of backup files that should be kept in the directory.
        /// </summary>
        public int? BackupCount { get; set; }
    }
}
