/*
 * Prepares log4net: two global properties carry the debug and fatal log file paths, and only then
 * does log4net load its XML configuration, which can refer to those properties.
 */
using System.ComponentModel.DataAnnotations;
using log4net;
using log4net.Config;

namespace CollectorService.AppConfiguration;

internal static class LoggingConfiguration
{
    internal static void Configure(string logFileFolder)
    {
        GlobalContext.Properties["DebugLogFileName"] = GetLogFileNameAndPath(logFileFolder, LogType.Debug);
        GlobalContext.Properties["FatalLogFileName"] = GetLogFileNameAndPath(logFileFolder, LogType.Fatal);
        XmlConfigurator.Configure();
    }

    internal static string GetConfigFilePath()
    {
        return Path.Combine(AppContext.BaseDirectory, "CollectorService.dll.config");
    }

    private static string GetLogFileNameAndPath(string logFileFolder, LogType logType)
    {
        var processFileName = Path.GetFileName(Environment.ProcessPath) ?? string.Empty;
        // For folder C:\Data and process Collector.exe this gives
        // C:\Data\Logs\CollectorService\Collector.exe.log, or Collector.exe.FATAL.log for the
        // fatal type; an unknown process path leaves the file name part empty.
        var logFileNameAndPath = Path.GetFullPath(Path.Combine(logFileFolder, "Logs", "CollectorService", processFileName));

        if (logType == LogType.Fatal)
        {
            return logFileNameAndPath + ".FATAL.log";
        }

        return logFileNameAndPath + ".log";
    }

    private enum LogType
    {
        Debug,
        Fatal
    }
}
