/*
 * One counter category and its list of samples.
 */
using System;
using System.Collections.Generic;
using CollectorService.Metrics.Model.Parsing;

namespace CollectorService.Metrics.Model.Aggregation;

public class CounterAggregate
{
    /// <summary>
    /// Throws ArgumentException for a null or empty category or sample list, so every instance has
    /// a category and at least one sample.
    /// </summary>
    public CounterAggregate(string category, List<MetricSample> samples)
    {
        if (string.IsNullOrEmpty(category))
        {
            throw new ArgumentException("Cannot be null or empty", nameof(category));
        }

        if (samples == null || samples.Count == 0)
        {
            throw new ArgumentException("Cannot be null or empty", nameof(samples));
        }

        this.Category = category;
        this.Samples = samples;
    }

    public string Category { get; }

    public List<MetricSample> Samples { get; }
}
