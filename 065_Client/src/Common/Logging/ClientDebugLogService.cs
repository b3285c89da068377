/*
 * Switches client logging between a verbose setup (DEBUG threshold, 96MB files) and the default
 * (INFO, 24MB) by updating the debug log configuration and re-activating it. Each switch first
 * persists the choice in customization settings and toggles AxDiag logging. It then reconfigures
 * logging under a lock, unless a custom log configuration file is in place, in which case it only
 * logs a warning. EnableVerboseIfConfiguredAsync reapplies verbose mode when the saved setting is
 * on and completes synchronously.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Logging;
using Client.Common.UI.Customization;
using System.Threading.Tasks;

namespace Client.Common.Logging
{
    /// <summary>
    /// Switches the client log output between verbose and default settings
    /// </summary>
    [SingleInstance]
    internal class ClientDebugLogService : IDebugLogService
    {
        /// <summary>
        /// Read once from the startup object in the constructor; the switch methods check it is not
        /// null before use.
        /// </summary>
        private readonly IDebugLogConfiguration debugLogConfiguration;
        private readonly ICustomizationClientSettings customizationClientSettings;
        private readonly IAxDiagDebugLogService axDiagDebugLogService;

        /// <summary>
        /// Guards every read and change of the log configuration made by this service.
        /// </summary>
        private readonly object syncRoot = new object();

        public ClientDebugLogService(IDebugLogStartup debugLogStartup, ICustomizationClientSettings customizationClientSettings, IAxDiagDebugLogService axDiagDebugLogService)
        {
            this.customizationClientSettings = customizationClientSettings;
            this.axDiagDebugLogService = axDiagDebugLogService;
            debugLogConfiguration = debugLogStartup.DebugLogConfiguration;
        }

        public void EnableVerboseLogs()
        {
            // Saved before the lock and the custom-file check, so the setting and AxDiag logging
            // change even when log output is left as it is.
            SaveSetting(true);

            lock (syncRoot)
            {
                Asserter.Requires(
                    debugLogConfiguration != null,
                    "Logging must first be activated.");

                if (debugLogConfiguration.IsUsingCustomFile())
                {
                    Log.Warn("Custom log configuration file is in place, logging is unchanged");
                    return;
                }

                // Threshold and size are updated first, and Activate then applies the new values.
                debugLogConfiguration.UpdateThreshold("DEBUG");
                debugLogConfiguration.UpdateMaximumFileSize("96MB");
                debugLogConfiguration.Activate();
            }
        }

        public void RevertToOriginalSettings()
        {
            SaveSetting(false);

            lock (syncRoot)
            {
                Asserter.Requires(
                    debugLogConfiguration != null,
                    "Logging must first be activated.");

                if (debugLogConfiguration.IsUsingCustomFile())
                {
                    Log.Warn("Custom log configuration file is in place, logging is unchanged");
                    return;
                }

                debugLogConfiguration.UpdateMaximumFileSize("24MB");
                debugLogConfiguration.UpdateThreshold("INFO");

                debugLogConfiguration.Activate();
            }
        }

        public Task EnableVerboseIfConfiguredAsync()
        {
            if (customizationClientSettings.IsClientDebuggingEnabled)
            {
                EnableVerboseLogs();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Reads under the same lock as the switch methods, so it never sees a half-applied change.
        /// </summary>
        public bool IsUsingCustomFile()
        {
            lock (syncRoot)
            {
                return debugLogConfiguration.IsUsingCustomFile();
            }
        }

        /// <summary>
        /// Persists the flag that EnableVerboseIfConfiguredAsync later reads, and enables or
        /// disables AxDiag logging to match.
        /// </summary>
        private void SaveSetting(bool verboseDebugLogs) 
        {
            if (verboseDebugLogs) 
            {
                Log.Info($"Enabling client side debug logs");
                axDiagDebugLogService.EnableAxDiagLogging();
            } 
            else 
            {
                Log.Info($"Disabling client side debug logs");
                axDiagDebugLogService.DisableAxDiagLogging();
            }

            this.customizationClientSettings.IsClientDebuggingEnabled = verboseDebugLogs;
        }
    }
}
