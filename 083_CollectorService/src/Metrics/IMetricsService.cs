namespace CollectorService.Metrics;

/// <summary>
///     Used to setup metrics scraping and telemetry sending of metrics.
///     An OpenTelemetry metric time-gap becomes a metric interval.
///     The interval length is determined by the configuration.
///     The service gathers all metric-samples during the interval and after it generates averages, min, and max values for each unique metric,
///     which are then sent as telemetry later when there is time.
///     Using an interval makes the usage of telemetry simpler and cheaper.
///     By generalizing the metrics into telemetry types instead of sending raw metric data,
///     the final telemetry can be stored in a standardized manner on another backend to be analyzed there.
///     This way the metrics from different OpenTelemetry instances can be compared with each other in a standardized manner regardless of the
///     type of instance they came from.
///     Naturally there is the caveat of losing resolution of the metric-samples,
///     but the average, min, and max values should give a good understanding of how the system is performing in lieu of the missing data.
///     If more metric data is needed, but with less samples, one can always simply increase the sample-interval length.
/// </summary>
public interface IMetricsService
{
    /// <summary>Starts setting up everything needed to prepare metrics scraping and telemetry sending of metrics to start regularly.</summary>
    public Task StartAsync();

    /// <summary>Halts the metrics-service from doing anything. most importantly stopping the scraping.</summary>
    public Task StopAsync();
}
