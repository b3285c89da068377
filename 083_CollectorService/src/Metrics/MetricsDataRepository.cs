/*
 * Keeps metric snapshots in memory, keyed and sorted by timestamp. Saving, reading a time range
 * and removing old entries all take a lock on the sorted list, so the scraper and readers can use
 * it from different threads.
 */
using CollectorService.Metrics.Model.Parsing;
using Microsoft.Extensions.Logging;

namespace CollectorService.Metrics;

internal class MetricsDataRepository : IMetricsDataRepository
{
    private readonly ILogger<MetricsDataRepository> logger;
    private readonly SortedList<DateTime, MetricsSnapshot> metricSnapshots;

    public MetricsDataRepository(ILogger<MetricsDataRepository> logger)
    {
        this.logger = logger;
        metricSnapshots = new SortedList<DateTime, MetricsSnapshot>(); //by default the SortedList is keeping the items sorted by key
    }

    public void SaveSnapshot(DateTime timestamp, MetricsSnapshot performanceMetricsSnapshot)
    {
        lock (metricSnapshots)
        {
            logger.LogDebug("Saving snapshot retrieved on {TimestampToLocalTime} (Local Time)", timestamp.ToLocalTime());
            // Keys must be unique, so SortedList.Add throws ArgumentException if a second snapshot
            // with the same timestamp is saved.
            metricSnapshots.Add(timestamp, performanceMetricsSnapshot);
        }
    }

    public IList<MetricsSnapshot> GetSnapshots(DateTime startDateTime, DateTime endDateTime)
    {
        if (startDateTime > endDateTime)
        {
            throw new ArgumentException("The startDateTime can't be later than endDateTime");
        }

        // The results are copied into a new list inside the lock, so callers can go through it
        // while new snapshots keep being saved.
        var snapshots = new List<MetricsSnapshot>();
        lock (metricSnapshots)
        {
            logger.LogDebug("Get snapshots from {StartDateTimeLocalTime} - until {EndDateTimeLocalTime} (Local Time)",
                startDateTime.ToLocalTime(), endDateTime.ToLocalTime());
            // Both bounds are inclusive and the keys come in ascending order; with keys 1:00, 2:00
            // and 3:00 and a range of 1:30 to 2:30, only the 2:00 snapshot is returned, and the
            // loop stops at 3:00.
            foreach (var (timestamp, snapshot) in metricSnapshots)
            {
                //Skip all the values that not are in the interval
                if (timestamp >= startDateTime && timestamp <= endDateTime)
                {
                    snapshots.Add(snapshot); //Add it to the list
                }
                else if (timestamp > endDateTime) //shortcut, since we know that the right edge has reached
                {
                    break;
                }
            }
            return snapshots;
        }
    }

    public void RemoveSnapshotsOlderThan(DateTime dateTime)
    {
        lock (metricSnapshots)
        {
            // Keys are collected first and removed in a second pass, because changing a SortedList
            // while enumerating it invalidates the enumerator.
            var keysToRemove = new List<DateTime>();
            logger.LogDebug("Remove snapshots until {DateTimeLocalTime} (Local Time)", dateTime.ToLocalTime());
            foreach (var (timestamp, _) in metricSnapshots)
            {
                if (timestamp <= dateTime) //used <= to make sure that the last one will also be removed
                {
                    keysToRemove.Add(timestamp);
                }
            }

            foreach (var key in keysToRemove)
            {
                metricSnapshots.Remove(key);
            }
        }
    }
}
