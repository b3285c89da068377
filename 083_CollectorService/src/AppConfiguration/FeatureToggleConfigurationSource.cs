/*
 * Plugs a registry reader into configuration: values under the LocalMachine AppContext key appear
 * beneath the FeatureToggles section, and a missing key simply yields no settings.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;

namespace CollectorService.AppConfiguration;

internal class FeatureToggleConfigurationSource : IConfigurationSource
{
    public IConfigurationProvider Build(IConfigurationBuilder builder)
    {
        return new RegistryConfigurationProvider(
            registryHive: RegistryHive.LocalMachine,
            rootPath: "Software\\Microsoft\\.NETFramework\\AppContext",
            keyPrefix: "FeatureToggles",
            isOptionalRootPath: true);
    }
}
