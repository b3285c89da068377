/*
 * Histogram data for one category: a bucket count sample, a sum sample and a list of bucket
 * samples. Buckets starts empty and the other two start null.
 */
using System.Collections.Generic;
using CollectorService.Metrics.Model.Parsing;

namespace CollectorService.Metrics.Model.Aggregation;

public class HistogramAggregate
{
    public HistogramAggregate(string category)
    {
        this.Category = category;
        this.Buckets = [];
    }

    public string Category { get; }

    public MetricSample BucketCount { get; set; }

    public MetricSample BucketSum { get; set; }

    public List<MetricSample> Buckets { get; set; }
}
