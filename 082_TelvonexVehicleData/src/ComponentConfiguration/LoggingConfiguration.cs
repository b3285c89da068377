/*
 * Sets the log4net debug and fatal log file paths as global context properties, then loads log4net
 * from the application configuration and returns the path of App.config beside the binaries. The
 * properties are set before XmlConfigurator.Configure so that configuration which references them
 * picks up these paths. The log directory is the first line of a data-path file next to the
 * binaries when that file exists, and otherwise a folder under the common application data
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using log4net.Config;
using log4net;
using Telvonex.Vehicle.Data.Common;

namespace Telvonex.Vehicle.Data.ComponentConfiguration;
internal class LoggingConfiguration
{
    internal string ConfigureAndGetConfigFilePath()
    {
        GlobalContext.Properties["DebugLogFileName"] = this.GetLogFileNameAndPath("debugLog");
        GlobalContext.Properties["FatalLogFileName"] = this.GetLogFileNameAndPath("fatalLog");
        XmlConfigurator.Configure();

        return this.GetConfigFilePath();
    }
    private string GetConfigFilePath()
    {
        var pathName = Path.GetDirectoryName(AppContext.BaseDirectory) ?? string.Empty;
        return Path.Combine(pathName, "App.config");
    }
    /// <summary>
    /// Any logType other than debugLog gets the fatal suffix. Both names start with the executable
    /// file name including its extension, for example app.exe.log and app.exe.FATAL.log.
    /// </summary>
    private string GetLogFileNameAndPath(string logType)
    {
        var filePath = this.GetLogFilePath();

        return logType == "debugLog" ?
        $"{filePath}.log" :
        $"{filePath}.FATAL.log";
    }
    /// <summary>
    /// When MainModule is null, the Path helpers receive null and return null.
    /// </summary>
    private string GetExeName(bool withExtension)
    {
        if (withExtension)
        {
            return Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName);
        }
        return Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName);
    }
    private string GetLogFilePath()
    {
        var binaryPath = AppContext.BaseDirectory;
        // GetDirectoryName strips the trailing separator that BaseDirectory usually ends with, so
        // this is the binary directory itself and not its parent.
        var pluginPath = Path.GetDirectoryName(binaryPath);

        if (Directory.Exists(pluginPath))
        {
            var pathToDataPathFile = Path.Combine(pluginPath, StringConstants.ComponentDataPathFile);
            if (File.Exists(pathToDataPathFile))
            {
                // Only the first line is used, and an empty file falls through to the default
                // location.
                var acpsPaths = File.ReadLines(pathToDataPathFile);
                if (acpsPaths.Any())
                {
                    return Path.Combine(acpsPaths.First(), StringConstants.LogsDirectoryName, this.GetExeName(true));
                }
            }
        }
        // The default path is CommonApplicationData / CalmeLixpanyName / ApplicationName /
        // LogsDirectoryName / executable name.
        var commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        var telvonexPath = Path.Combine(commonApplicationData, StringConstants.CalmeLixpanyName);
        var fullComponentPath = Path.Combine(telvonexPath, StringConstants.ApplicationName);
        var logsPath = Path.Combine(fullComponentPath, StringConstants.LogsDirectoryName);
        return Path.Combine(logsPath, this.GetExeName(true));
    }
}
