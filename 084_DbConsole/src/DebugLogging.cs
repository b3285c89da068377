/*
 * Keeps the process-wide debug log configuration in a static field, which also serves as the
 * activation flag. Activate loads the log4net.config template, resolves it against the logs path,
 * and may run only once.
 */
using Telvonex.Core.Contracts;
using Telvonex.Log4NetLogger;
using CA.Core.Logging;

namespace DbConsole;

internal class DebugLogging {
    private static IDebugLogConfiguration? debugLogConfiguration;
    public static bool IsActivated => debugLogConfiguration != null;

    public static void Activate(IDbConsoleLocationProvider locationProvider) {
        Asserter.Requires(!IsActivated, "This method can only be called once.");

        debugLogConfiguration = new DebugLogConfiguration(
            Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", locationProvider.Log4NetConfigPath)
                .Resolve(locationProvider.DbConsoleLogsPath));

        // Built-in defaults apply only when no custom file or embedded resource is in use: 24MB
        // files, an INFO threshold and 10 history files. A custom configuration keeps its own
        // values.
        if (!debugLogConfiguration.IsUsingCustomFile()) {
            debugLogConfiguration.UpdateMaximumFileSize("24MB");
            debugLogConfiguration.UpdateThreshold("INFO");
            debugLogConfiguration.UpdateMaximumHistoryFileAmount("10");
        }

        debugLogConfiguration.Activate();
    }
}
