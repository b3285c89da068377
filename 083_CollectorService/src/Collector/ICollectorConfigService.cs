namespace CollectorService.Collector;

/// <summary>Handles configuration of the OpenTelemetry collector-executable.</summary>
public interface ICollectorConfigService
{
    /// <summary>
    ///     Gets the collector executable environment variables.
    ///     These specify what the openTelemetry collector will look for to start itself later.
    /// </summary>
    /// <param name="ct">The activities allowed leeway before it must be cancelled.</param>
    /// <returns>Collection of keys and values that can be used as environment variables when starting the collector.</returns>
    public Task<IDictionary<string, string>> GetEnvironmentConfigurationAsync(CancellationToken ct);
}
