/*
 * Keeps a shared map from (interval, message-type name) to a list of labelled aggregations. Add
 * merges each incoming message into its entry, GetAggregatedMetrics hands out deep copies, and
 * GetAndRemoveMetrics detaches whole entries for the intervals being flushed.
 * CreateCustomDimensions then turns one detached entry into string dimensions. Every method that
 * touches the map locks on the map itself, so merges, copies and removals do not interleave.
 */
using System.Collections.Concurrent;
using System.Globalization;
using Lannetor.Component.Telemetry.Exceptions;

namespace Lannetor.Component.Telemetry.Aggregation;

public class TelemetryAggregationService : ITelemetryAggregationService
{
    #region private fields

    // Using a concurrent dictionary instead of a regular dictionary because aggregatedMetrics can use the same keys when updating from different threads, and we don't want to lose telemetry.
    private readonly ConcurrentDictionary<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>>
        aggregatedMetrics = new(Environment.ProcessorCount * 2, capacity: 20);

    #endregion

    #region public methods

    public void Add(ITelemetryMessage telemetryMessage)
    {
        // The lock is needed because the update delegate changes the stored list in place, and
        // ConcurrentDictionary runs its delegates outside its own locking.
        lock (aggregatedMetrics)
        {
            try
            {
                // A new key stores the message's own list instance, so later merges for that key
                // change that list. For example, two Hourly CacheHit messages with a
                // CountAggregation labelled hits, counts 1 and 2, leave one entry whose hits value
                // is 3.
                aggregatedMetrics.AddOrUpdate((telemetryMessage.AggregationInterval, telemetryMessage.Type.ToString()),
                    key => telemetryMessage.TelemetryAggregations,
                    (key, item) => UpdateConcurrentDictionary(item, telemetryMessage.TelemetryAggregations));
            }
            catch (ArgumentException ex)
            {
                // Update throws ArgumentException when a label matches but the aggregation type
                // differs; any items merged before the throw stay merged.
                throw new TelemetryException("Could not add telemetry to aggregation", ex);
            }
        }
    }

    public Dictionary<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>> GetAggregatedMetrics()
    {
        var aggregatedMetricsCopy = new Dictionary<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>>();
        lock (aggregatedMetrics)
        {
            foreach (var data in aggregatedMetrics)
            {
                // Each aggregation is deep-copied, so callers can read or change the result
                // without touching the live totals.
                aggregatedMetricsCopy.Add((data.Key.Item1, data.Key.Item2),
                    data.Value.Select(m => m.DeepCopy()).ToList());
            }
        }

        return aggregatedMetricsCopy;
    }

    public List<KeyValuePair<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>>> GetAndRemoveMetrics(
        List<TelemetryAggregationInterval> telemetryToFlush)
    {
            lock (aggregatedMetrics)
            {
                // ToList materializes the matching entries before the loop removes them. The
                // returned lists are the live ones, now detached from the map, so no later Add can
                // reach them.
                var telemetryData =
                    aggregatedMetrics
                        .Where(aggregatedMetricsItem =>
                            telemetryToFlush.Contains(aggregatedMetricsItem.Key.Item1))
                        .ToList();

                foreach (var item in telemetryData)
                {
                    aggregatedMetrics.Remove((item.Key.Item1, item.Key.Item2), out _);
                }

                return telemetryData;
            }
    }

    public Dictionary<string, string> CreateCustomDimensions(
        KeyValuePair<(TelemetryAggregationInterval, string), List<ITelemetryAggregation>> telemetryAggregationItem)
    {
        var customDimensions = new Dictionary<string, string>();
        foreach (var aggregation in telemetryAggregationItem.Value)
        {
            // Each value is written with the invariant culture, so 2.5 gives "2.5" under any
            // locale; two aggregations with the same label make Add throw ArgumentException.
            customDimensions.Add(aggregation.Label,
                aggregation.Value.ToString(CultureInfo.InvariantCulture));
        }

        return customDimensions;
    }

    #endregion

    #region private methods

    private static List<ITelemetryAggregation> UpdateConcurrentDictionary(
        List<ITelemetryAggregation> existingItems,
        List<ITelemetryAggregation> newItems
    )
    {
        foreach (var newItem in newItems)
        {
            // Labels match by case-sensitive ordinal comparison, so "Hits" and "hits" stay
            // separate aggregations.
            var existingItem = existingItems.Find(e => e.Label.Equals(newItem.Label));
            if (existingItem != null)
            {
                existingItem.Update(newItem);
            }
            else
            {
                // An unmatched item is appended as the same instance, so the stored entry now owns
                // it.
                existingItems.Add(newItem);
            }
        }

        return existingItems;
    }
    #endregion
}
