namespace Telvonex.Vehicle.Data.ComponentConfiguration;

/// <summary>
/// Gets ACS configuration information in order to make requests to the API
/// </summary>
public interface IConfigurationService
{
    /// <summary>
    /// Gets the ACS server configuration
    /// </summary>
    Model.Configuration GetACSServerConfiguration();

    /// <summary>
    /// Returns false if any of the configuration options are null or empty. Otherwise, returns true.
    /// </summary>
    /// <param name="configuration">The configuration.</param>
    bool ValidateServerConfiguration(Model.Configuration configuration);

    /// <summary>
    /// Checks if the environment variables Proxy Address, Proxy Username, and Proxy Password are set
    /// </summary>
    /// <returns>Returns true if Proxy Address is set and Proxy Username and Password are set or not set</returns>
    bool ProxyEnvironmentVariablesIsSet();
}
