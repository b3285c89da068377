/*
 * Contract for one labelled metric that merges a value of the same type into itself and can clone
 * itself.
 */
namespace Lannetor.Component.Telemetry.Aggregation;

public interface ITelemetryAggregation
{
    double Value { get; }
    string Label { get; }

    ITelemetryAggregation Update(ITelemetryAggregation newValue);
    ITelemetryAggregation DeepCopy();
}
