using System;
using System.Collections.Generic;

namespace CollectorService.Metrics.Model.Parsing;

/// <summary>
/// Represents a collector metric of type Counter
/// </summary>
public sealed class CounterMetric : Metric
{
    /// <summary>
    /// Create an instance of a CounterMetric
    /// </summary>
    /// <param name="category">The category of the metric</param>
    /// <param name="description">The description of the metric</param>
    /// <param name="timeStamp">The timestamp of when the metric was fetched from the collector</param>
    public CounterMetric(string category, string description, DateTime timeStamp)
    {
        Category = category;
        Description = description;
        Timestamp = timeStamp;
    }

    /// <summary>
    /// Contains the values of the counter metric
    /// </summary>
    public List<MetricSample> Samples { get; } = new List<MetricSample>();
}
