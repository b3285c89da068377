namespace Lannetor.Component.Telemetry.Aggregation;

/// <summary>
/// Service to hold telemetry data that needs to be aggregated before sending
/// </summary>
public interface ITelemetryAggregationService
{
    void Add(ITelemetryMessage telemetryMessage);
    Dictionary<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>> GetAggregatedMetrics();
    /// <summary>
    /// Metrics are grouped by interval and a string key, and only the listed intervals are taken
    /// out and removed.
    /// </summary>
    List<KeyValuePair<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>>> GetAndRemoveMetrics(List<TelemetryAggregationInterval> telemetryToFlush);
    Dictionary<string, string> CreateCustomDimensions(KeyValuePair<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>> telemetryAggregationItem);
}
