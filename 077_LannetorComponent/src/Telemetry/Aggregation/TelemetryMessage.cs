/*
 * Carries a message type, an aggregation interval and a list of aggregations; the aggregation
 * service keys on the interval and the type's ToString. The list is handed out by reference, so
 * stored merges may change it later.
 */
namespace Lannetor.Component.Telemetry.Aggregation;

public class TelemetryMessage : ITelemetryMessage
{
    private TelemetryMessageType type;
    private TelemetryAggregationInterval aggregationInterval;
    private List<ITelemetryAggregation> aggregations;

    public TelemetryMessage(TelemetryMessageType type, TelemetryAggregationInterval aggregationInterval,
                            List<ITelemetryAggregation> telemetryAggregations)
    {
        this.type = type;
        this.aggregationInterval = aggregationInterval;
        this.aggregations = telemetryAggregations;
    }

    public TelemetryMessageType Type => type;
    public TelemetryAggregationInterval AggregationInterval => aggregationInterval;
    public List<ITelemetryAggregation> TelemetryAggregations => aggregations;
}
