using CollectorService.Metrics.Model.Parsing;

namespace CollectorService.Metrics;

/// <summary>Data-store of metrics.</summary>
public interface IMetricsDataRepository
{
    /// <summary>
    /// Snapshots are keyed by the given timestamp, which GetSnapshots and RemoveSnapshotsOlderThan
    /// compare against.
    /// </summary>
    void SaveSnapshot(DateTime timestamp, MetricsSnapshot performanceMetricsSnapshot);

    /// <summary>
    ///     Gets a list of metrics-snapshots from the start-date to the end-date (including dates on the edge/border).
    /// </summary>
    /// <param name="startDateTime">The interval start-date.</param>
    /// <param name="endDateTime">The interval end-date.</param>
    /// <returns>List of metrics-snapshot containing dates that fall between or on the edge of the input dates.</returns>
    public IList<MetricsSnapshot> GetSnapshots(DateTime startDateTime, DateTime endDateTime);

    /// <summary>
    /// Used to bound stored history; snapshots at exactly the given time are not described as
    /// removed.
    /// </summary>
    void RemoveSnapshotsOlderThan(DateTime dateTime);
}
