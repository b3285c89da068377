/*
 * Configures log4net file logging for the host process. Configure places a debug log path and a
 * fatal log path in log4net's global context, then loads the XML configuration, which can refer to
 * those paths as properties. Both files live in a folder under the common application data
 * directory named after the running executable, so each host gets its own folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Lpr.Plugin.Common;
using log4net;

namespace Lpr.Plugin.Configuration
{
    public class LoggingConfiguration
    {
        public string ConfigFilePath => GetConfigFilePath();

        public void Configure()
        {
            // Must come before the XML load, since file appenders resolve their file names when
            // they are configured.
            GlobalContext.Properties["DebugLogFileName"] = GetDebugLogFilePath();
            GlobalContext.Properties["FatalLogFileName"] = GetFatalLogFilePath();
            log4net.Config.XmlConfigurator.Configure();
        }

        private string GetDebugLogFilePath()
        {
            return Path.Combine(GetFullPath(), GetExeName(true) + ".log");
        }

        private string GetFatalLogFilePath()
        {
            // For a host named Host.exe this gives _Host.exe.FATAL.log beside Host.exe.log.
            return Path.Combine(GetFullPath(), "_" + GetExeName(true) + ".FATAL.log");
        }

        private string GetConfigFilePath()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                "App.config");
        }

        private string GetFullPath()
        {
            return Path.Combine(
                Path.Combine(
                    Path.Combine(
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                            StringConstants.CalmeLixpanyName),
                        StringConstants.ACSServerName), StringConstants.PluginsFolder), GetExeName(false));
        }

        private string GetExeName(bool withExtension)
        {
            if (withExtension)
                return Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            return Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName); 
        }
    }
}
