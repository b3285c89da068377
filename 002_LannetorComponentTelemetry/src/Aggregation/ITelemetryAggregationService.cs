/*
 * Contract for collecting telemetry messages into aggregates keyed by interval and message-type
 * name, reading copies of them, removing the entries due for given intervals, and turning one
 * entry into label-to-value dimensions.
 */
namespace Lannetor.Component.Telemetry.Aggregation;

public interface ITelemetryAggregationService
{
    void Add(ITelemetryMessage telemetryMessage);

    Dictionary<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>> GetAggregatedMetrics();

    List<KeyValuePair<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>>> GetAndRemoveMetrics(
        List<TelemetryAggregationInterval> telemetryToFlush);

    Dictionary<string, string> CreateCustomDimensions(
        KeyValuePair<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>> telemetryAggregationItem);
}
