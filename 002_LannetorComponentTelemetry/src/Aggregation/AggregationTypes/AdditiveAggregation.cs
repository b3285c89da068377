/*
 * Sums double values under one label. Update adds another AdditiveAggregation's Value into this
 * instance and returns the same instance, and DeepCopy gives readers a detached instance.
 */
namespace Lannetor.Component.Telemetry.Aggregation.AggregationTypes;

public class AdditiveAggregation : ITelemetryAggregation
{
    #region constructors

    public AdditiveAggregation(string message, double value)
    {
        Value = value;
        Label = message;
    }

    #endregion

    #region public members

    public double Value { get; private set; }

    public string Label { get; }

    public ITelemetryAggregation Update(ITelemetryAggregation aggregation)
    {
        // Only the same concrete type merges, so 2.5 updated with 1.0 becomes 3.5; any other type
        // throws.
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

    #endregion
}
