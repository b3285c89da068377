namespace Lannetor.Component.Telemetry.Aggregation;

/// <summary>
/// Aggregation of telemetry messages. For example, average or total
/// </summary>
public interface ITelemetryAggregation
{
    double Value { get; }
    string Label { get; }

    /// <summary>
    /// Returns an aggregation instead of changing this one, so callers must keep the result.
    /// </summary>
    ITelemetryAggregation Update(ITelemetryAggregation newValue);

    /// <summary>
    /// A deep copy lets a snapshot be kept apart from the aggregation that keeps being updated.
    /// </summary>
    ITelemetryAggregation DeepCopy();
}
