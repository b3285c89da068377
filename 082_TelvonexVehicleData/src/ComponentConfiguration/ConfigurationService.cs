/*
 * Builds the server Configuration from registry values and app settings, validates the fields
 * needed to reach the external API, and detects proxy environment variables. Registry reads go
 * through IRegistryService, except the component certificate path, which is read directly from the
 * local machine hive.
 */
using System;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.Common;
using Microsoft.Win32;
using System.Configuration;
using Configuration = Telvonex.Vehicle.Data.ComponentConfiguration.Model.Configuration;
using ConfigurationManager = System.Configuration.ConfigurationManager;

namespace Telvonex.Vehicle.Data.ComponentConfiguration;

public class ConfigurationService : IConfigurationService
{
    private readonly IRegistryService registryService;
    /// <summary>
    /// Both derived ports start from the registry PortNumberBase, or 29200 when that value is
    /// absent or does not parse. The base port becomes base+4 and the proxy port base+7, so the
    /// default gives 29204 and 29207.
    /// </summary>
    private const int DefaultPortNumberBase = 29200;
    private const int PortNumberBaseAddendum = 4;
    private const int PortNumberProxyAddendum = 7;
    private const string ComponentCertificateKey = "CertificatePath";
    public ConfigurationService(IRegistryService registryService)
    {
        this.registryService = registryService;     
    }
    /// <summary>
    /// PortNumberBase is read once for each derived port. A missing component key or value leaves
    /// ComponentCertPath as an empty string rather than null.
    /// </summary>
    public Configuration GetACSServerConfiguration()
    {
        return new Configuration
        {
            ExternalApiKey = this.registryService.GetRegistryGuid("ExternalApiKey"),
            ExternalApiPublicCertificatePath = this.registryService.GetRegistryString("ExternalApiPublicCertificatePath"),
            PortNumberBase = (this.registryService.GetRegistryInt("PortNumberBase") ?? DefaultPortNumberBase) + PortNumberBaseAddendum,
            LongPollingTimeOut = ConfigurationManager.AppSettings["LongPollingTimeOut"],
            ProxyPortNumber = (this.registryService.GetRegistryInt("PortNumberBase") ?? DefaultPortNumberBase) + PortNumberProxyAddendum,
            ComponentCertPath = Registry.LocalMachine.OpenSubKey(StringConstants.RegistryComponentAddress, writable: false)?.GetValue(ComponentCertificateKey)?.ToString() ?? string.Empty,
            TelemetryUserId = this.registryService.GetRegistryString(StringConstants.TelemetryUserId)
        };
    }
    /// <summary>
    /// ExternalIPAddress is not set by GetACSServerConfiguration, so this passes only once it has
    /// been assigned elsewhere. A missing or empty Guid key, or an empty certificate path, also
    /// fails.
    /// </summary>
    public bool ValidateServerConfiguration(Configuration configuration)
    {
        return configuration.ExternalApiKey != null
                && !string.IsNullOrEmpty(configuration.ExternalApiPublicCertificatePath)
                && !string.IsNullOrEmpty(configuration.ExternalIPAddress)
                && configuration.ExternalApiKey != Guid.Empty
                && configuration.ExternalApiKey != null;
    }
    /// <summary>
    /// True when either HTTP_PROXY or HTTPS_PROXY holds a non-empty value.
    /// </summary>
    public bool ProxyEnvironmentVariablesIsSet()
    {
        var httpProxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
        var httpsProxy = Environment.GetEnvironmentVariable("HTTPS_PROXY");

        return !string.IsNullOrEmpty(httpProxy) || !string.IsNullOrEmpty(httpsProxy);
    }
}
