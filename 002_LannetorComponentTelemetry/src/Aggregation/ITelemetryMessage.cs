/*
 * One telemetry report: its type, the interval it is aggregated over, and its labelled
 * aggregations.
 */
namespace Lannetor.Component.Telemetry.Aggregation;

public interface ITelemetryMessage
{
    TelemetryMessageType Type { get; }
    TelemetryAggregationInterval AggregationInterval { get; }
    List<ITelemetryAggregation> TelemetryAggregations { get; }
}
