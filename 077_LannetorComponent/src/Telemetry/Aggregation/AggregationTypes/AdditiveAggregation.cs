/*
 * Holds a labelled running total of doubles. Update adds another AdditiveAggregation's value into
 * this instance and returns it, and any other aggregation type throws ArgumentException. DeepCopy
 * gives an independent instance for snapshots.
 */
namespace Lannetor.Component.Telemetry.Aggregation.AggregationTypes;

public class AdditiveAggregation : ITelemetryAggregation
{
    public AdditiveAggregation(string message, double value)
    {
        Value = value;
        Label = message;
    }

    public double Value { get; private set; }
    public string Label { get; }

    public ITelemetryAggregation Update(ITelemetryAggregation aggregation)
    {
        if (aggregation is AdditiveAggregation additiveAggregation)
        {
            Value += additiveAggregation.Value;
            return this;
        }
        throw new ArgumentException("Cannot update with a different aggregation type");
    }

    public ITelemetryAggregation DeepCopy()
    {
        return new AdditiveAggregation(Label, Value);
    }
}
