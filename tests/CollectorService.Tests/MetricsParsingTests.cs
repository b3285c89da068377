using CollectorService.Common;
using CollectorService.Metrics;
using CollectorService.Metrics.Model.Parsing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CollectorService.Tests;

public class MetricsParsingTests
{
    [Fact]
    public void Parser_KeepsAParsedMetricFollowedByBlankLines()
    {
        var metrics = Parse(
            "# HELP otelcol_a First\n# TYPE otelcol_a gauge\notelcol_a{service_instance_id=\"1\"} 1\n\n\n" +
            "# HELP otelcol_b Second\n# TYPE otelcol_b gauge\notelcol_b{service_instance_id=\"1\"} 2\n");

        Assert.Equal(["otelcol_a", "otelcol_b"], metrics.Select(m => m.Category));
    }

    [Fact]
    public void Parser_ReadsUnlabelledSamples()
    {
        var metrics = Parse(
            "# HELP otelcol_scrapes_total Scrapes\n# TYPE otelcol_scrapes_total counter\notelcol_scrapes_total 5\n" +
            "# HELP otelcol_latency Latency\n# TYPE otelcol_latency histogram\n" +
            "otelcol_latency_bucket{le=\"1\"} 2\notelcol_latency_sum 1.5\notelcol_latency_count 2\n");

        Assert.Equal(5, Assert.Single(((CounterMetric)metrics[0]).Samples).Value);
        var histogram = (HistogramMetric)metrics[1];
        Assert.Equal(1.5, histogram.BucketSum.Value);
        Assert.Equal(2, histogram.BucketCount.Value);
    }

    [Fact]
    public void Parser_ReadsTheValueAfterASpacedLabelOrSeveralSpaces()
    {
        var metrics = Parse(
            "# HELP otelcol_a Spaced label\n# TYPE otelcol_a gauge\notelcol_a{name=\"a b\"} 3\n" +
            "# HELP otelcol_b Two spaces\n# TYPE otelcol_b gauge\notelcol_b{name=\"c\"}  4\n");

        Assert.Equal([3.0, 4.0], metrics.Select(m => Assert.Single(((GaugeMetric)m).Samples).Value));
    }

    [Fact]
    public void DictionaryComparer_HashesEqualLabelSetsAlikeWhateverTheirOrder()
    {
        var comparer = new DictionaryComparer<string, string>();
        var first = new Dictionary<string, string> { ["a"] = "1", ["b"] = "2" };
        var second = new Dictionary<string, string> { ["b"] = "2", ["a"] = "1" };

        Assert.True(comparer.Equals(first, second));
        Assert.Equal(comparer.GetHashCode(first), comparer.GetHashCode(second));
    }

    private static IList<Metric> Parse(string text)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["AcsEnvironment:ACS_PORT_NUMBER_BASE"] = "29000",
            ["AcsEnvironment:ACS_COMPONENT_DATA_PATH"] = Path.GetTempPath(),
        }).Build();
        var services = new ServiceCollection().AddLogging();
        Program.AddCollectorServices(services, configuration);
        using var provider = services.BuildServiceProvider();
        return provider.GetRequiredService<IMetricsParser>().ParsePrometheusExpositionText(text, DateTime.UtcNow);
    }
}
