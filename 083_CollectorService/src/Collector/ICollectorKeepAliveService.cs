namespace CollectorService.Collector;

/// <summary>Handles the otelcol-contrib executable process used for exporting metrics.</summary>
public interface ICollectorKeepAliveService
{
    /// <summary> Starts the OpenTelemetry collector.</summary>
    public void StartCollector();

    /// <summary> Stops the OpenTelemetry collector.</summary>
    public Task StopCollectorAsync();
}
