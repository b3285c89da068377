namespace CollectorService.Metrics.Model.Parsing;

/// <summary>Enumeration representing the available OpenTelemetry types of metrics.</summary>
public enum MetricType
{
    /// <summary>The OpenTelemetry Counter type of metric. </summary>
    Counter = 0,

    /// <summary>The OpenTelemetry Gauge type of metric. </summary>
    Gauge = 1,

    /// <summary>The OpenTelemetry Histogram type of metric. </summary>
    Histogram = 2,

    /// <summary>The OpenTelemetry Unknown type of metric or not yet set (POC does not support Histogram, so this is possible).</summary>
    Unknown = 3
}
