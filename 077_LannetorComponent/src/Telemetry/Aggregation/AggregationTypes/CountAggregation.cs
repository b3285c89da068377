/*
 * Holds a labelled count that starts at 1 unless given. Update adds another CountAggregation's
 * count in place and returns this instance; other types are rejected with ArgumentException.
 */
namespace Lannetor.Component.Telemetry.Aggregation.AggregationTypes;

public class CountAggregation : ITelemetryAggregation
{
    public CountAggregation(string message, int count = 1)
    {
        Value = count;
        Label = message;
    }

    public double Value { get; private set; }
    public string Label { get; }

    public ITelemetryAggregation Update(ITelemetryAggregation aggregation)
    {
        if (aggregation is CountAggregation countAggregation)
        {
            Value += countAggregation.Value;
            return this;
        }
        throw new ArgumentException("Cannot update with a different aggregation type");
    }

    public ITelemetryAggregation DeepCopy()
    {
        // Copies the current total, so 3 merged with 2 gives a copy with count 5.
        return new CountAggregation(Label, (int)Value);
    }
}
