/*
 * Gauge samples for one category, with lists for minimum, maximum, average and median values; all
 * lists start empty and can be replaced.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using CollectorService.Metrics.Model.Parsing;

namespace CollectorService.Metrics.Model.Aggregation;

public class GaugeAggregate
{
    public GaugeAggregate(string category)
    {
        this.Category = category;

        this.Samples = [];
        this.MinimumValues = [];
        this.MaximumValues = [];
        this.AverageValues = [];
        this.MedianValues = [];
    }

    public string Category { get; }

    /// <summary>
    /// Raw samples are left out of JSON, so only the derived value lists are serialized.
    /// </summary>
    [JsonIgnore]
    public List<MetricSample> Samples { get; set; }

    public List<MetricSample> MinimumValues { get; set; }

    public List<MetricSample> MaximumValues { get; set; }

    public List<MetricSample> AverageValues { get; set; }

    public List<MetricSample> MedianValues { get; set; }
}
