using System;
using System.Collections.Generic;

namespace CollectorService.Metrics.Model.Parsing;

/// <summary>
/// Represents a collector metric of type Histogram
/// </summary>
public sealed class HistogramMetric : Metric
{
    /// <summary>
    /// Create an instance of a HistogramMetric
    /// </summary>
    /// <param name="category">The category of the metric</param>
    /// <param name="description">The description of the metric</param>
    /// <param name="timeStamp">The timestamp of when the metric was fetched from the collector</param>
    public HistogramMetric(string category, string description, DateTime timeStamp)
    {
        Category = category;
        Description = description;
        Timestamp = timeStamp;
        // Buckets are kept in input order, one per "_bucket" line.
        Buckets = new List<MetricSample>();
    }

    /// <summary>
    /// Contains the buckets of the histogram metric
    /// </summary>
    public List<MetricSample> Buckets { get; set; }

    /// <summary>
    /// Contains the bucket count (&lt;CATEGORY&gt;_count = &lt; BUCKET_COUNT &gt;)
    /// </summary>
    public MetricSample BucketCount { get; set; } = null!;

    /// <summary>
    /// Contains the bucket sum (&lt;CATEGORY&gt;_sum = &lt; BUCKET_SUM &gt;)
    /// </summary>
    public MetricSample BucketSum { get; set; } = null!;
}
