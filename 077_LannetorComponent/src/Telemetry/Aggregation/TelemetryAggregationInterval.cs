namespace Lannetor.Component.Telemetry.Aggregation;

/// <summary>
/// Interval to flushed Aggregated Telemetry messaged
/// </summary>
public enum TelemetryAggregationInterval
{
    /// <summary>
    /// Members carry no explicit numbers, so reordering them changes their underlying values.
    /// </summary>
    Hourly,
    Daily,
    Weekly,
}
