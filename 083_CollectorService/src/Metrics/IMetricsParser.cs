using CollectorService.Metrics.Model.Parsing;

namespace CollectorService.Metrics;

/// <summary>Parser of prometheus-exposition-metrics answers.</summary>
public interface IMetricsParser
{
    /// <summary>
    ///     Parses the prometheus-exposition-text format .
    ///     See: https://prometheus.io/docs/instrumenting/exposition_formats/.
    /// </summary>
    /// <param name="prometheusExpositionText">The text answer from a http get to the metrics url.</param>
    /// <param name="timeStamp">The time-stamp given to the list of metrics (all metrics in a single scrape gets same timestamp).</param>
    public IList<Metric> ParsePrometheusExpositionText(string prometheusExpositionText, DateTime timeStamp);
}
