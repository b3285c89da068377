/*
 * Builds the command-line argument string for the console executable from server settings and a
 * reboot flag. BuildConsoleParameters gets the text from BuildParametersString, logs it and
 * returns it. Each argument is written as name=value followed by a space, formatted with the
 * invariant culture. The friendly name and backup directory are wrapped in double quotes and
 * passed through EscapeQuotedValue, which applies the usual Windows argument-quoting rule so that
 * backslashes and embedded quotes reach the console unchanged.
 */
using System;
using System.Globalization;
using System.Text;
using Telvonex.Core.Logging;
using ServiceControl.Data;
using ILog = log4net.ILog;

namespace AcsServiceControl.Data
{
    internal sealed class AcsConsoleCommunication : IConsoleCommunication
    {
        // AcsServiceConsole.exe --port="1024" --name="MyServerName" --backupcount="10" --backupdir="C:\ProgramData\BackupFiles" [--help]
        // For backupcount and backupdir, empty values means to use the default service config values.

        private static readonly string PortArg = @"--port";
        private static readonly string ReverseProxyPortArg = @"--reverseproxyport";
        private static readonly string ReverseProxyPortInternalArg = @"--reverseproxyportinternal";
        private static readonly string ServerFriendlyNameArg = @"--name";
        private static readonly string BackupCountArg = @"--backupcount";
        private static readonly string BackupDirArg = @"--backupdir";
        private static readonly string RebootRequiredArg = @"--rebootrequired";
        private static readonly string IsFirewallConfiguredArg = @"--isfirewallconfigured";
        
        public string ConsoleName => "AcsServiceControlConsole.exe";

        public string BuildConsoleParameters(ServerSettings serverSettings, bool rebootRequired)
        {
            var parameters = BuildParametersString(serverSettings, rebootRequired);
            
            Log.Info($"Console parameters: {parameters}");
            return parameters.ToString();
        }

        private static StringBuilder BuildParametersString(ServerSettings serverSettings, bool rebootRequired)
        {
            var parameters = new StringBuilder();
            parameters.AppendFormat(CultureInfo.InvariantCulture, "{0}={1} ", PortArg, serverSettings.ServerPort);
            parameters.AppendFormat(CultureInfo.InvariantCulture, "{0}={1} ", ReverseProxyPortArg, serverSettings.ReverseProxyPort);
            parameters.AppendFormat(CultureInfo.InvariantCulture, "{0}={1} ", ReverseProxyPortInternalArg, serverSettings.ReverseProxyPortInternal);
            parameters.AppendFormat(CultureInfo.InvariantCulture, "{0}=\"{1}\" ", ServerFriendlyNameArg, EscapeQuotedValue(serverSettings.ServerFriendlyName));
            // A null count is written as an empty value, giving "--backupcount= ".
            parameters.AppendFormat(CultureInfo.InvariantCulture, "{0}={1} ", BackupCountArg, serverSettings.BackupCount.HasValue ? serverSettings.BackupCount.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
            // Trailing separators are trimmed before escaping, so "C:\Backup\" becomes "C:\Backup"
            // and no backslash sits right before the closing quote.
            parameters.AppendFormat(CultureInfo.InvariantCulture, "{0}=\"{1}\" ", BackupDirArg, EscapeQuotedValue(serverSettings.BackupDir.TrimEnd(System.IO.Path.DirectorySeparatorChar)));
            // Booleans are formatted as "True" or "False".
            parameters.AppendFormat(CultureInfo.InvariantCulture, "{0}={1} ", RebootRequiredArg, rebootRequired);
            parameters.AppendFormat(CultureInfo.InvariantCulture, "{0}={1} ", IsFirewallConfiguredArg, serverSettings.IsFirewallConfigured);

            return parameters;
        }

        /// <summary>
        /// Escapes a value for placement inside double quotes. It counts each run of backslashes
        /// and, when the run ends, writes it back: a run followed by a quote becomes 2n+1
        /// backslashes, and a run followed by any other character stays n. For example, a\"b
        /// becomes a\\\"b. A null or empty value is returned unchanged.
        /// </summary>
        private static string EscapeQuotedValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var escaped = new StringBuilder();
            var backslashes = 0;
            foreach (var c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                escaped.Append('\\', c == '"' ? (backslashes * 2) + 1 : backslashes);
                escaped.Append(c);
                backslashes = 0;
            }

            // A trailing run is doubled because the caller appends the closing quote right after,
            // so "x\" becomes "x\\".
            escaped.Append('\\', backslashes * 2);
            return escaped.ToString();
        }
    }
}
