/*
 * Sets log4net's DebugLogFileName and FatalLogFileName global properties to paths under the
 * component data folder's Logs directory, then runs XML configuration and returns the App.config
 * path beside the executing assembly.
 */
using System.Diagnostics;
using System.Reflection;
using Lannetor.Component.Shared;
using log4net;
using log4net.Config;
using componentConfiguration = Lannetor.Component.Shared.ComponentConfiguration;

namespace Lannetor.Component.Config.Logging;

/// <summary>
/// Log4Net logging config
/// </summary>
internal class LoggingConfiguration
{
    internal string ConfigureAndGetConfigFilePath()
    {
        // Properties are set before Configure so appender file names that reference them resolve
        // to these paths.
        GlobalContext.Properties["DebugLogFileName"] = GetLogFileNameAndPath("debugLog");
        GlobalContext.Properties["FatalLogFileName"] = GetLogFileNameAndPath("fatalLog");

        XmlConfigurator.Configure();
        return GetConfigFilePath();
    }

    private static string GetConfigFilePath()
    {
        // If no directory is found, the result is the bare relative name "App.config".
        var executingPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty;
        const string configFileName = "App.config";
        return Path.Combine(executingPath, configFileName);
    }

    private static string GetLogFileNameAndPath(string logType)
    {
        var log = $"{componentConfiguration.ComponentDataPath}\\Logs\\{GetExeName()}";

        // Example: for an executable "Lannetor.exe", "debugLog" gives "Lannetor.exe.log"; any
        // other value gives "Lannetor.exe.FATAL.log".
        return logType == "debugLog"
            ? log + ".log"
            : log + ".FATAL.log";
    }

    private static string GetExeName(bool withExtension = true)
    {
        return withExtension
            ? Path.GetFileName(Process.GetCurrentProcess().MainModule?.FileName)
            : Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule?.FileName);
    }
}
