/*
 * Counts occurrences under one label, with each new instance starting at 1 unless a count is
 * given; Update adds the other CountAggregation's Value into this instance.
 */
namespace Lannetor.Component.Telemetry.Aggregation.AggregationTypes;

public class CountAggregation : ITelemetryAggregation
{
    #region constructors

    public CountAggregation(string message, int count = 1)
    {
        Value = count;
        Label = message;
    }

    #endregion

    #region public members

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
        // Value is built from int counts, so the cast back to int keeps it; for example, 3 merged
        // with 2 copies as 5.
        return new CountAggregation(Label, (int)Value);
    }

    #endregion
}
