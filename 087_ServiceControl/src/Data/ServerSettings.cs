/*
 * Mutable data holder for server configuration and proxy/telemetry options, with no logic of its
 * own.
 */
namespace ServiceControl.Data
{
    public class ServerSettings
    {
        public string ServerFriendlyName { get; set; }

        public int ServerPort { get; set; }

        public int ReverseProxyPort { get; set; }

        public int ReverseProxyPortInternal { get; set; }

        public string BackupDir { get; set; }

        /// <summary>
        /// Nullable, unlike the other numeric fields, so "no count set" stays distinct from zero.
        /// </summary>
        public int? BackupCount { get; set; }

        public bool IsFirewallConfigured { get; set; }

        // The ACM server's proxy and telemetry settings (070_AcmAdmin passes them to AdmAdminConsole.exe).
        public Telvonex.Net.ProxyType ProxyType { get; set; }

        public string Proxy { get; set; }

        /// <summary>
        /// Nullable so an unset proxy port is distinguishable from an explicit value.
        /// </summary>
        public int? ProxyPort { get; set; }

        public string ProxyUsername { get; set; }

        public string ProxyPassword { get; set; }

        public bool ProxyBypass { get; set; }

        public string ProxyExceptions { get; set; }

        public bool Telemetry { get; set; }
    }
}
