using CA.Core.Environments;
using Telvonex.Log4NetLogger;

namespace CA.Core.Logging
{
    /// <summary>Switches the debug log on: log4net.config from the product data folder (else the built-in one), lines into the folder given.</summary>
    public static class DebugLogStartup
    {
        public const string ConfigurationFileName = "log4net.config";

        public static void ActivateLogging(string logFolder)
        {
            Log4NetConfigurationTemplate.GetConfigurationTemplate(ConfigurationFileName, TelvonexEnvironment.ProductDataPath)
                .Resolve(logFolder)
                .Activate();
        }
    }
}
