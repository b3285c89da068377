using System;
using System.Collections.Generic;

namespace CollectorService.Metrics.Model.Parsing;

/// <summary>
/// Represents a collector metric of type Gauge
/// </summary>
public sealed class GaugeMetric : Metric
{
    /// <summary>
    /// Create an instance of a GaugeMetric
    /// </summary>
    /// <param name="category">The category of the metric</param>
    /// <param name="description">The description of the metric</param>
    /// <param name="timeStamp">The timestamp of when the metric was fetched from the collector</param>
    public GaugeMetric(string category, string description, DateTime timeStamp)
    {
        Category = category;
        Description = description;
        Timestamp = timeStamp;
    }

    /// <summary>
    /// Contains the values of the gauge metric
    /// </summary>
    public List<MetricSample> Samples { get; } = new();
}
