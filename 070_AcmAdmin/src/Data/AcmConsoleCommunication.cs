/*
 * Builds the command line passed to the administration console executable from a ServerSettings
 * object. Before formatting, the proxy and telemetry fields on that object are overwritten with
 * values from the server registry accessor, or with defaults where the registry has none. So the
 * caller's values for those fields are ignored, and the passed object is changed in place. The
 * proxy type becomes a single switch with no value, and every other setting becomes a name=value
 * pair.
 */
using System;
using System.Globalization;
using System.IO;
using AcmConfig.ApplicationSettings;
using AcmConfig.RegistryAccess;
using CA.Core.ApplicationSettings;
using CA.Core.Text;
using ServiceControl.Data;
using Telvonex.Net;

namespace AcmAdmin.Data
{
    internal class AcmConsoleCommunication : IConsoleCommunication
    {
        private static readonly string PortArg = @"--port";
        private static readonly string ServerFriendlyNameArg = @"--name";
        private static readonly string NoProxyArg = @"--disableproxy";
        private static readonly string ManualProxyArg = @"--manualproxy";
        private static readonly string InternetOptionProxyArg = @"--internetoptionproxy";
        private static readonly string ProxyAddressArg = @"--proxyaddress";
        private static readonly string ProxyPortArg = @"--proxyport";
        private static readonly string ProxyUsernameArg = @"--proxyusername";
        private static readonly string ProxyPasswordArg = @"--proxypassword";
        private static readonly string BypassProxyArg = @"--bypassproxy";
        private static readonly string BypassProxyListArg = @"--bypassproxyaddresses";
        private static readonly string BackupCountArg = @"--backupcount";
        private static readonly string BackupDirArg = @"--backupdir";
        private static readonly string TelemetryArg = @"--telemetry";

        /// <summary>
        /// The console name is the fixed base string with ".exe" appended, passed through Txt.I.
        /// </summary>
        public string ConsoleName => Txt.I($"{"AdmAdminConsole"}.exe");

        public string BuildConsoleParameters(ServerSettings serverSettings, bool rebootRequired)
        {
            // Must come before the format call, which reads the proxy and telemetry fields this
            // step fills.
            ReadProxyAndTelemetry(serverSettings);
            // The friendly name, bypass list and backup directory are quoted so spaces survive,
            // and the other values are not. A null proxy port or backup count yields an empty
            // value such as "--proxyport=". For example, port 8080 and name Main start the line
            // with --port=8080 --name="Main".
            return string.Format(CultureInfo.InvariantCulture,
                                 @"{0}={1} {2}=""{3}""  {4} {5}={6} {7}={8} {9}={10} {11}={12} {13}={14}  {15}=""{16}"" {17}={18} {19}=""{20}"" {21}={22}",
                                 PortArg,
                                 serverSettings.ServerPort,
                                 ServerFriendlyNameArg,
                                 serverSettings.ServerFriendlyName,
                                 ProxyTypeToArg(serverSettings.ProxyType),
                                 ProxyAddressArg,
                                 serverSettings.Proxy,
                                 ProxyPortArg,
                                 serverSettings.ProxyPort != null ? serverSettings.ProxyPort.ToString() : string.Empty,
                                 ProxyUsernameArg,
                                 serverSettings.ProxyUsername,
                                 ProxyPasswordArg,
                                 serverSettings.ProxyPassword,
                                 BypassProxyArg,
                                 serverSettings.ProxyBypass,
                                 BypassProxyListArg,
                                 serverSettings.ProxyExceptions,
                                 BackupCountArg,
                                 serverSettings.BackupCount != null ? serverSettings.BackupCount.Value.ToString(CultureInfo.InvariantCulture) : string.Empty,
                                 BackupDirArg,
                                 serverSettings.BackupDir.TrimEnd(Path.DirectorySeparatorChar),
                                 TelemetryArg,
                                 serverSettings.Telemetry);
        }

        /// <summary>
        /// The service control dialog (087) has no proxy or telemetry fields, so these go to the console as the
        /// server registry holds them (what AdmAdminConsole wrote last), else as the defaults.
        /// </summary>
        private static void ReadProxyAndTelemetry(ServerSettings serverSettings)
        {
            // Casts to the concrete types that Program.RegisterSettings registers, so any other
            // registered implementation would throw InvalidCastException here.
            var registry = (ServerRegistryAccessor)SettingsService.Get<IServerAdminSettings>();
            var defaults = (AcmServerDefaultValues)SettingsService.Get<IServerDefaultValues>();

            // A stored registry value wins, and null means nothing stored, so the default is used.
            // The chosen value is then cast to ProxyType.
            serverSettings.ProxyType = (ProxyType)(registry.GetProxyType() ?? defaults.DefaultProxyType);
            serverSettings.Proxy = registry.GetProxyHost() ?? defaults.DefaultProxyHost;
            // Unlike the other fields, the proxy port has no default fallback, so it stays null
            // when unset and is formatted as an empty value.
            serverSettings.ProxyPort = registry.GetProxyPort();
            serverSettings.ProxyUsername = registry.GetProxyUsername() ?? defaults.DefaultProxyUsername;
            serverSettings.ProxyPassword = registry.GetProxyPassword() ?? defaults.DefaultProxyPassword;
            serverSettings.ProxyBypass = registry.GetProxyBypassLocals() ?? defaults.DefaultProxyBypass;
            serverSettings.ProxyExceptions = registry.GetProxyExceptions() ?? defaults.DefaultProxyExceptions;
            serverSettings.Telemetry = registry.GetTelemetry() ?? defaults.DefaultTelemetry;
        }

        /// <summary>
        /// Each of the three known proxy types maps to its own switch, and any other value throws
        /// ArgumentException, aborting BuildConsoleParameters.
        /// </summary>
        private static string ProxyTypeToArg(ProxyType proxyType)
        {
            switch (proxyType)
            {
                case ProxyType.None:
                    return NoProxyArg;
                case ProxyType.IE:
                    return InternetOptionProxyArg;
                case ProxyType.Manual:
                    return ManualProxyArg;
                default:
                    throw new ArgumentException(@"Unknown proxy value", "proxyType");
            }
        }
    }
}
