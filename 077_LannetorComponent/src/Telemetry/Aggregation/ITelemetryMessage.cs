namespace Lannetor.Component.Telemetry.Aggregation;

/// <summary>
/// Data needed for any telemetry message.
/// </summary>
public interface ITelemetryMessage
{
    /// <summary>
    /// Type and AggregationInterval decide which aggregation bucket the message joins.
    /// </summary>
    TelemetryMessageType Type { get; }
    TelemetryAggregationInterval AggregationInterval { get; }
    List<ITelemetryAggregation> TelemetryAggregations { get; }
}
