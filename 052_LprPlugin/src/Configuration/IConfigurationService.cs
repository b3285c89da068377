/*
 * Declares reading the server configuration, checking it, and detecting proxy environment
 * variables.
 */
namespace Lpr.Plugin.Configuration
{
    public interface IConfigurationService
    {
        Configuration GetACSServerConfiguration();
        bool ValidateServerConfiguration(Configuration configuration);
        bool ProxyEnvironmentVariablesIsSet();
    }
}
