/*
 * Points log4net at two log files named after the running executable inside the given folder, then
 * loads the XML configuration. The paths are stored as global context properties before
 * XmlConfigurator.Configure runs, so the configuration can read them while its appenders are set
 * up.
 */
using System;
using System.IO;
using log4net;
using log4net.Config;
using NatsAdmin.AppConfiguration.Model;

namespace NatsAdmin.AppConfiguration.Logging;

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
        return Path.Combine(AppContext.BaseDirectory, "NatsAdmin.dll.config");
    }

    /// <summary>
    /// For folder "C:\logs" and process "NatsAdmin.exe" this gives "C:\logs\NatsAdmin.exe.log", or
    /// "C:\logs\NatsAdmin.exe.FATAL.log" for Fatal.
    /// </summary>
    private static string GetLogFileNameAndPath(string logFileFolder, LogType logType)
    {
        var fullFileNameWithoutFileType = Path.Combine(logFileFolder, Path.GetFileName(Environment.ProcessPath) ?? string.Empty);
        return logType == LogType.Fatal ?
            $"{fullFileNameWithoutFileType}.FATAL.log" :
            $"{fullFileNameWithoutFileType}.log";
    }

    private enum LogType
    {
        Debug,
        Fatal,
    }
}
