/*
 * Declares getting the user configuration, setting it and reloading with an optional signal
 * fallback, and an async stop returning bool.
 */
using NatsAdmin.NatsConfiguration.Model;
using System.Threading.Tasks;
using System.Threading;

namespace NatsAdmin.NatsConfiguration;

interface INatsUserConfigurationService
{
    Task<bool> StopAsync();
    IUserConfiguration GetUserConfiguration();
    Task SetUserConfigurationAndReloadAsync(IUserConfiguration userConfiguration, CancellationToken ct, bool useSignalFallback = false);
}
