/*
 * Combines a series of metric snapshots into one summary that covers their time span. Input with
 * fewer than 20 snapshots is rejected. Otherwise the snapshots are walked in time order, only
 * allowed categories are kept, and each metric is sorted into counters, histograms or gauges.
 * Counters and histograms keep only the last value seen for each category, while gauges collect
 * every reading. The three groups are then aggregated in parallel on the thread pool, and any
 * exception is returned as an error result instead of being thrown.
 */
using CollectorService.AppConfiguration.Model;
using CollectorService.Common;
using CollectorService.Metrics.Model.Aggregation;
using CollectorService.Metrics.Model.Parsing;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CollectorService.Metrics;

internal class MetricsAggregatorService : IMetricsAggregatorService
{
    private readonly ILogger<MetricsAggregatorService> logger;
    /// <summary>
    /// Category names let through; each snapshot's metrics are matched against them
    /// case-insensitively.
    /// </summary>
    private readonly List<string> metricsCategoriesAllowList;
    private const int MinimumNumberOfSnapshotsRequired = 20;

    public MetricsAggregatorService(ILogger<MetricsAggregatorService> logger,
        IOptions<MetricsSettings> metricsSettingsOptions)
    {
        this.logger = logger;
        metricsCategoriesAllowList = metricsSettingsOptions.Value.AllowedMetricCategories;
    }

    public async Task<AggregateResult> CreateAggregateResultAsync(IList<MetricsSnapshot> snapshots)
    {
        if (!IsSufficientDataForStatistics(snapshots))
        {
            return AggregateResult.CreateSummaryWithErrorMessage(
                $"There are not enough metrics collected. Minimum number snapshots needed: {MinimumNumberOfSnapshotsRequired}. Available snapshots:{snapshots.Count}");
        }

        // Time order matters because a later counter or histogram overwrites an earlier one, so
        // the result holds the newest value of each category. Min and Max below read the unsorted
        // list, since order does not affect them.
        var orderedSnapshots = snapshots.OrderBy(snapshot => snapshot.TimeStampUtc);
        var startDateTimeUtc = snapshots.Min(snapshot => snapshot.TimeStampUtc);
        var endDateTimeUtc = snapshots.Max(snapshot => snapshot.TimeStampUtc);

        logger.LogInformation("Aggregate metrics from: {From} (Local Time) until: {Until} (Local Time)",
            startDateTimeUtc.ToLocalTime(), endDateTimeUtc.ToLocalTime());

        var counters = new Dictionary<string, CounterMetric>();
        var histograms = new Dictionary<string, HistogramMetric>();
        var gauges = new Dictionary<string, List<GaugeMetric>>();

        try
        {
            foreach (var snapshot in orderedSnapshots)
            {
                AssignSnapshotMetricsToCategories(snapshot, counters, histograms, gauges);
            }

            // Each aggregation reads its own dictionary, and none of them is written any more, so
            // they can run at the same time; after WhenAll, each Result is already complete and
            // does not block.
            var countersTask = AggregateCountersAsync(counters);
            var gaugesTask = AggregateGaugesAsync(gauges);
            var histogramsTask = AggregateHistogramsAsync(histograms);

            await Task.WhenAll(gaugesTask, countersTask, histogramsTask);

            logger.LogDebug("Finished aggregating the metrics.");
            
            return new AggregateResult(startDateTimeUtc, endDateTimeUtc, snapshots.Count,
                countersTask.Result, gaugesTask.Result, histogramsTask.Result);
        }
        catch (Exception e)
        {
            // This also catches failures from the assignment step, such as a snapshot with no
            // allowed metrics or an unknown metric type, and puts the exception text in the
            // summary.
            return AggregateResult.CreateSummaryWithErrorMessage(
                $"Failed to create performance telemetry aggregate. {e}");
        }
    }

    private static bool IsSufficientDataForStatistics(ICollection<MetricsSnapshot> snapshots)
    {
        return snapshots.Count >= MinimumNumberOfSnapshotsRequired;
    }

    private void AssignSnapshotMetricsToCategories(MetricsSnapshot snapshot,
        Dictionary<string, CounterMetric> counters,
        Dictionary<string, HistogramMetric> histograms,
        Dictionary<string, List<GaugeMetric>> gauges)
    {
        var filteredMetrics = snapshot.Metrics
            .Where(m => metricsCategoriesAllowList.Contains(m.Category, StringComparer.OrdinalIgnoreCase))
            .ToList();
        // One snapshot without any allowed metric makes the whole aggregation fail through the
        // catch in CreateAggregateResultAsync.
        if (filteredMetrics.IsEmpty())
        {
            throw new ArgumentOutOfRangeException(nameof(filteredMetrics),
                "The filtered metrics cannot be empty");
        }

        foreach (var metric in filteredMetrics)
        {
            switch (metric)
            {
                case CounterMetric counterMetric:
                    // Replaces any earlier counter of the same category, whether it came from an
                    // earlier snapshot or from earlier in this one.
                    counters[counterMetric.Category] = counterMetric;
                    break;
                // Gauges are never replaced: the first gauge of a category starts a list and later
                // ones are appended, so readings from every snapshot remain for the statistics.
                case GaugeMetric gaugeMetric when gauges.ContainsKey(gaugeMetric.Category):
                    gauges[gaugeMetric.Category].Add(gaugeMetric);
                    break;
                case GaugeMetric gaugeMetric:
                    gauges[gaugeMetric.Category] = new List<GaugeMetric> { gaugeMetric };
                    break;
                case HistogramMetric histogramMetric:
                    histograms[metric.Category] = histogramMetric;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(metric), "Unknown type of metric");
            }
        }
    }

    private static async Task<List<HistogramAggregate>> AggregateHistogramsAsync(
        Dictionary<string, HistogramMetric> histograms) => await Task.Run(() =>
    {
        var histogramsAggregated = new List<HistogramAggregate>();
        foreach (var (category, histogramMetric) in histograms)
        {
            histogramsAggregated.Add(new HistogramAggregate(category)
            {
                BucketSum = histogramMetric.BucketSum, BucketCount = histogramMetric.BucketCount,
                Buckets = histogramMetric.Buckets
            });
        }

        return histogramsAggregated;
    });

    private static async Task<List<CounterAggregate>> AggregateCountersAsync(
        Dictionary<string, CounterMetric> counters) => await Task.Run(() =>
    {
        var countersCombined = new List<CounterAggregate>();
        foreach (var (category, counterMetric) in counters)
        {
            // The counter samples from the newest snapshot are passed on unchanged; nothing is
            // summed across snapshots.
            var aggregate = new CounterAggregate(category, counterMetric.Samples);
            countersCombined.Add(aggregate);
        }

        return countersCombined;
    });

    private static async Task<List<GaugeAggregate>> AggregateGaugesAsync(
        Dictionary<string, List<GaugeMetric>> gauges) => await Task.Run(() =>
    {
        var gaugesCombined = new List<GaugeAggregate>();
        foreach (var (category, gaugeMetrics) in gauges)
        {
            var aggregate = new GaugeAggregate(category);

            foreach (var gaugeMetric in gaugeMetrics)
            {
                // Readings of the category from all snapshots are pooled here, before being split
                // by label set.
                aggregate.Samples.AddRange(gaugeMetric.Samples);
            }

            var maximumValues = new List<MetricSample>();
            var minimumValues = new List<MetricSample>();
            var averageValues = new List<MetricSample>();
            var medianValues = new List<MetricSample>();

            // Samples are grouped by their label dictionaries through DictionaryComparer, and each
            // group gets its own maximum, minimum, average and median; values 3, 1, 2 give 3, 1, 2
            // and 2.
            var gaugeGroupedByMetricName = aggregate.Samples.GroupBy(sample => sample.Labels,
                new DictionaryComparer<string, string>());

            foreach (var sq in gaugeGroupedByMetricName)
            {
                var maxValue = sq.Max(sample => sample.Value);
                maximumValues.Add(new MetricSample(sq.Key, maxValue));

                var minValue = sq.Min(sample => sample.Value);
                minimumValues.Add(new MetricSample(sq.Key, minValue));

                var average = sq.Average(sample => sample.Value);
                averageValues.Add(new MetricSample(sq.Key, average));

                // Every group from GroupBy has at least one sample, so FindMedian never gets an
                // empty list here.
                var median = FindMedian(sq.Select(sample => sample.Value).ToList());
                medianValues.Add(new MetricSample(sq.Key, median));
            }

            aggregate.MaximumValues = maximumValues;
            aggregate.MinimumValues = minimumValues;
            aggregate.AverageValues = averageValues;
            aggregate.MedianValues = medianValues;

            gaugesCombined.Add(aggregate);
        }

        return gaugesCombined;
    });

    private static double FindMedian(IList<double> values)
    {
        var valuesSorted = values.Order().ToList();
        // Integer division picks the upper middle index: 1, 2, 3, 4 gives middle 2 and a median of
        // (2 + 3) / 2 = 2.5, while 1, 2, 3 gives middle 1 and returns 2.
        var middle = valuesSorted.Count / 2;

        if ((valuesSorted.Count % 2) == 0)
        {
            return (valuesSorted[middle - 1] + valuesSorted[middle]) / 2.0;
        }

        return valuesSorted[middle];
    }
}
