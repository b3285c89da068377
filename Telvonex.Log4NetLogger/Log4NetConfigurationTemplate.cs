using System;
using System.IO;
using System.Reflection;

namespace Telvonex.Log4NetLogger
{
    /// <summary>
    /// A log4net configuration with the placeholders {LogFolder}, {LogName} and {MaxFileSize} still open. Taken
    /// from the named file in the given folder when it exists, else from the built-in default.
    /// </summary>
    public class Log4NetConfigurationTemplate
    {
        private const string DefaultMaximumFileSize = "20MB";
        private const string DefaultResourceName = "Telvonex.Log4NetLogger.DefaultLog4Net.config";

        private readonly string text;
        private readonly Log4NetConfigurationSourceType sourceType;

        private Log4NetConfigurationTemplate(string text, Log4NetConfigurationSourceType sourceType)
        {
            this.text = text;
            this.sourceType = sourceType;
        }

        public static Log4NetConfigurationTemplate GetConfigurationTemplate(string configurationFileName, string configurationFolder)
        {
            if (!string.IsNullOrEmpty(configurationFolder))
            {
                var path = Path.Combine(configurationFolder, configurationFileName);
                if (File.Exists(path))
                    return new Log4NetConfigurationTemplate(File.ReadAllText(path), Log4NetConfigurationSourceType.File);
            }

            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DefaultResourceName))
            using (var reader = new StreamReader(stream))
            {
                return new Log4NetConfigurationTemplate(reader.ReadToEnd(), Log4NetConfigurationSourceType.EmbeddedResource);
            }
        }

        /// <summary>Log lines go to a file named after the process in the given folder.</summary>
        public Log4NetConfiguration Resolve(string logFolder)
        {
            return Resolve(ProcessName(), logFolder);
        }

        public Log4NetConfiguration Resolve(string logName, string logFolder)
        {
            return Resolve(logName, logFolder, DefaultMaximumFileSize);
        }

        public Log4NetConfiguration Resolve(string logName, string logFolder, string maximumFileSize)
        {
            var folder = (logFolder ?? string.Empty).Replace('\\', '/').TrimEnd('/');
            var resolved = text
                .Replace("{LogFolder}", folder)
                .Replace("{LogName}", Path.GetFileNameWithoutExtension(logName))
                .Replace("{MaxFileSize}", maximumFileSize);
            return new Log4NetConfiguration(resolved, sourceType);
        }

        private static string ProcessName()
        {
            return Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
        }
    }
}
