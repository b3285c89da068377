namespace CollectorService.Telemetry;

/// <summary>Service allowing to observe changes regarding telemetry consent and starting and stopping services that depends on it.</summary>
public interface ITelemetrySettingsObserverService
{
    /// <summary>Sets up observation of telemetry settings changes.</summary>
    public Task StartObservingTelemetrySettingsChangeAsync();

    /// <summary>Will force stop the observation-service if return value is not true.</summary>
    public Task<bool> StopObservingTelemetrySettingsChangeAsync();
}
