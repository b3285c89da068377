using CollectorService.Metrics.Model.Aggregation;
using CollectorService.Metrics.Model.Parsing;

namespace CollectorService.Metrics;

/// <summary>Aggregates metrics.</summary>
internal interface IMetricsAggregatorService
{
    /// <summary>Aggregates all metrics in a list of metric-snapshots according to metric type:
    /// Counter aggregation and Gauge aggregation (resulting in min/max average values based on models).</summary>
    /// <param name="snapshots">All metrics snapshots for aggregation.</param>
    public Task<AggregateResult> CreateAggregateResultAsync(IList<MetricsSnapshot> snapshots);
}
