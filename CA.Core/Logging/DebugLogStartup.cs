using CA.Core.Environments;
using Telvonex.Log4NetLogger;

namespace CA.Core.Logging
{
    /// <summary>Switches the debug log on: log4net.config from the product data folder (else the built-in one), lines into the folder given.</summary>
    public static class DebugLogStartup
    {
        public const string ConfigurationFileName = "log4net.config";

        /// <summary>
        /// The configuration ActivateLogging activated (null before), which IDebugLogStartup hands out.
        /// </summary>
        internal static IDebugLogConfiguration ActivatedConfiguration { get; private set; }

        public static void ActivateLogging(string logFolder)
        {
            var configuration = Log4NetConfigurationTemplate.GetConfigurationTemplate(ConfigurationFileName, TelvonexEnvironment.ProductDataPath)
                .Resolve(logFolder);
            configuration.Activate();
            ActivatedConfiguration = new DebugLogConfiguration(configuration);
        }
    }
}
