/*
 * Builds a Configuration from registry values and the app settings file. It also checks that the
 * fields needed to reach the server are present and reports whether proxy environment variables
 * are set.
 */
using System;
using System.Configuration;

namespace Lpr.Plugin.Configuration
{
    /// <summary>
    /// Service that retrieves and validates configuration settings 
    /// </summary>
    public class ConfigurationService : IConfigurationService
    {
        private readonly IRegistryService registryService;

        private const int defaultPortNumberBase = 55752;
        private const int portNumberBaseAddendum = 4;

        public ConfigurationService(IRegistryService registryService)
        {
            this.registryService = registryService;
        }

        /// <summary>
        /// Reads the API key, certificate path and port base from the registry, and the long-poll
        /// timeout from AppSettings; ExternalIPAddress is left unset. The port is the stored base,
        /// or 55752 when none is stored, plus 4: a stored 60000 gives 60004, and no stored value
        /// gives 55756.
        /// </summary>
        public Configuration GetACSServerConfiguration()
        {
            var configuration = new Configuration()
            {
                ExternalApiKey = registryService.GetRegistryGuid("ExternalApiKey"),
                ExternalApiPublicCertificatePath = registryService.GetRegistryString("ExternalApiPublicCertificatePath"),
                PortNumberBase = (registryService.GetRegistryInt("PortNumberBase") ?? defaultPortNumberBase) +
                                 portNumberBaseAddendum,
                LongPollingTimeOut = ConfigurationManager.AppSettings["LongPollingTimeOut"]
            };

            return configuration;
        }

        /// <summary>
        /// True only when the API key is present and not Guid.Empty and both the certificate path
        /// and ExternalIPAddress are non-empty; PortNumberBase is not checked.
        /// </summary>
        public bool ValidateServerConfiguration(Configuration configuration)
        {
            if (configuration.ExternalApiKey != null &&
                !string.IsNullOrEmpty(configuration.ExternalApiPublicCertificatePath) &&
                !string.IsNullOrEmpty(configuration.ExternalIPAddress) &&
                configuration.ExternalApiKey != Guid.Empty)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when either HTTP_PROXY or HTTPS_PROXY holds a non-empty value.
        /// </summary>
        public bool ProxyEnvironmentVariablesIsSet()
        {
            var HTTP_PROXY = Environment.GetEnvironmentVariable("HTTP_PROXY");
            var HTTPS_PROXY = Environment.GetEnvironmentVariable("HTTPS_PROXY");

            return !string.IsNullOrEmpty(HTTP_PROXY) || !string.IsNullOrEmpty(HTTPS_PROXY);
        }
    }
}
