/*
 * Keeps aggregations merged per (interval, message type name) key until they are flushed. Add
 * merges by label, GetAggregatedMetrics returns deep copies for reading, and GetAndRemoveMetrics
 * takes out whole entries, which CreateCustomDimensions turns into strings. Each access locks the
 * dictionary itself, because merging mutates stored lists and aggregation objects in place.
 */
using System.Collections.Concurrent;
using Lannetor.Component.Telemetry.Exceptions;

namespace Lannetor.Component.Telemetry.Aggregation;

public class TelemetryAggregationService : ITelemetryAggregationService
{
    /// <summary>
    /// Concurrency level of twice the processor count, with an initial capacity of 20 entries.
    /// </summary>
    private readonly ConcurrentDictionary<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>>
        aggregatedMetrics = new(Environment.ProcessorCount * 2, 20);

    public void Add(ITelemetryMessage telemetryMessage)
    {
        lock (aggregatedMetrics)
        {
            try
            {
                // On a new key, the message's own list becomes the stored list. On an existing
                // key, its items are merged into the stored list: for example, a stored Count
                // "Clicks"=3 plus an incoming Count "Clicks"=2 gives 5.
                aggregatedMetrics.AddOrUpdate(
                    (telemetryMessage.AggregationInterval, telemetryMessage.Type.ToString()),
                    key => telemetryMessage.TelemetryAggregations,
                    (key, item) => UpdateConcurrentDictionary(item, telemetryMessage.TelemetryAggregations)
                );
            }
            catch (ArgumentException ex)
            {
                // Update throws ArgumentException when a stored and an incoming aggregation share
                // a label but differ in type; it is rethrown as TelemetryException.
                throw new TelemetryException("Could not add telemetry to aggregation", ex);
            }
        }
    }

    public Dictionary<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>> GetAggregatedMetrics()
    {
        var output = new Dictionary<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>>();
        lock (aggregatedMetrics)
        {
            foreach (var metric in aggregatedMetrics)
            {
                output.Add((metric.Key.Item1, metric.Key.Item2),
                           [.. metric.Value.Select(x => x.DeepCopy())]);
            }
        }

        return output;
    }

    public List<KeyValuePair<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>>>
        GetAndRemoveMetrics(List<TelemetryAggregationInterval> telemetryToFlush)
    {
        lock (aggregatedMetrics)
        {
            // The matching entries are collected first and then removed. The returned lists are
            // the stored objects themselves, no longer reachable from the dictionary.
            List<KeyValuePair<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>>> output =
                [.. aggregatedMetrics
                   .Where(aggregatedMetricsItem => telemetryToFlush.Contains(aggregatedMetricsItem.Key.Item1))];
            foreach (var metric in output)
            {
                aggregatedMetrics.Remove(new ValueTuple<TelemetryAggregationInterval, string>(metric.Key.Item1, metric.Key.Item2), out _);
            }

            return output;
        }
    }

    public Dictionary<string, string>
        CreateCustomDimensions(KeyValuePair<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>> telemetryAggregationItem)
    {
        Dictionary<string, string> output = new();

        foreach (var telemetryAggregationKvp in telemetryAggregationItem.Value)
        {
            // Labels become dictionary keys, so a list holding two aggregations with the same
            // label makes Add throw. Values use the invariant culture, so 1.5 becomes "1.5" in
            // every locale.
            output.Add(telemetryAggregationKvp.Label,
                       telemetryAggregationKvp.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        return output;
    }

    private static List<ITelemetryAggregation> UpdateConcurrentDictionary(List<ITelemetryAggregation> existingItems,
                                                                          List<ITelemetryAggregation> newItems)
    {
        foreach (var newItem in newItems)
        {
            // Labels are compared ordinally and case-sensitively. A matching item absorbs the new
            // value, and an unmatched one is appended.
            var existingItem = existingItems.Find(e => e.Label.Equals(newItem.Label));
            if (existingItem != null)
            {
                existingItem.Update(newItem);
            }
            else
            {
                existingItems.Add(newItem);
            }
        }

        return existingItems;
    }
}
