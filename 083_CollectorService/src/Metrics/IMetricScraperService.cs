namespace CollectorService.Metrics;

/// <summary>
///     Used to get and store metrics periodically at a set interval.
///     Should be started when telemetry is allowed and stopped when it is not.
///     See MetricsService for more.
/// </summary>
public interface IMetricScraperService
{
    /// <summary>Manually triggers the start of metric scraping.</summary>
    public Task StartAsync();

    /// <summary>Manually triggers the stop of metric scraping.</summary>
    public Task StopAsync();
}
