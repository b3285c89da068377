/*
 * Helpers that lay a day's time ranges onto 96 fifteen-minute cells, turn those cells into
 * contiguous timeline segments, and merge overlapping or touching ranges. The array from
 * CreateTimeRangeCells is the input CreateTimelineCells takes: the first marks which ranges occupy
 * each cell, the second cuts a segment wherever occupancy switches between empty and filled.
 * AddOrMergeTimeRanges collapses the incoming ranges with MergeOverlappingTimeRanges and then
 * folds each result into the existing collection. Ranges missing a start or end time are skipped
 * throughout.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Schedules.Private
{
    internal static class TimeRangeHelper
    {
        private const int MaxHours = 24;

        private const int MaxMinutes = 60;

        private const int MinutesPerSlot = 15;

        internal static HashSet<TimeRangeModel>[] CreateTimeRangeCells(IEnumerable<TimeRangeModel> timeRanges)
        {
            // Store time ranges in cells with each cell representing 15 minutes for a whole day, defined by: Start inclusive to End exclusive
            // Start.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|
            // 00:00:00    04:00:00    08:00:00    12:00:00    16:00:00    20:00:00    00:00:00
            //          < 1 >                         < 2 >           < 1 >     | < 3 >
            //                 |- 1 -|                       |            2            |
            //                       |- 3 -|                 |
            HashSet<TimeRangeModel>[] timeSlots = new HashSet<TimeRangeModel>[MaxHours * MaxMinutes / MinutesPerSlot];
            foreach (TimeRangeModel timeRange in timeRanges)
            {
                if (!timeRange.StartTime.HasValue || !timeRange.EndTime.HasValue)
                {
                    continue;
                }

                HashSet<TimeRangeModel> timeSlot = new() { timeRange };
                // Each minute from start up to but excluding end maps to cell minute / 15, e.g.
                // 00:10–00:20 covers minutes 10..19 and fills cells 0 and 1; a partly covered cell
                // counts as occupied. Minutes at or beyond 24:00 index past the array and throw
                // IndexOutOfRangeException.
                for (int timeHourMinutes = (int)timeRange.StartTime.Value.TotalMinutes; timeHourMinutes < timeRange.EndTime.Value.TotalMinutes; timeHourMinutes++)
                {
                    int index = timeHourMinutes / MinutesPerSlot;
                    // One set per range is shared by all its cells and grows with each set it
                    // meets, so cells passed before a later overlap hold the same object and also
                    // see the added ranges.
                    if (timeSlots[index] != null)
                    {
                        timeSlot.UnionWith(timeSlots[index]);
                    }

                    timeSlots[index] = timeSlot;
                }
            }

            return timeSlots;
        }

        internal static IEnumerable<TimelineCellModel> CreateTimelineCells(HashSet<TimeRangeModel>[] timeRangeCells)
        {
            // Convert time range cells into timeline cells
            // Start.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|.......|
            // 00:00:00    04:00:00    08:00:00    12:00:00    16:00:00    20:00:00    00:00:00
            //          < 1,2 >                       < 2 >           < 2 >         | < 3 >
            //
            //   Timeline:
            //    |----|------------|----------------|----------------|
            //     1:   2:           3:               4:
            //    00:30  01:45       06:30            20:30

            int start = 0;
            int current = 0;

            // Go through all time range cells
            if (start < timeRangeCells.Length)
            {
                while (++current < timeRangeCells.Length)
                {
                    // A new timeline cell must be created
                    if ((timeRangeCells[start] == null) ^ (timeRangeCells[current] == null))
                    {
                        // The segment's ranges are the union of its cells' sets; empty cells add
                        // nothing, so an empty segment carries an empty set.
                        yield return new TimelineCellModel(TimeSpan.FromMinutes(start * MinutesPerSlot), TimeSpan.FromMinutes(current * MinutesPerSlot), timeRangeCells.Skip(start).Take(current - start).Aggregate(new HashSet<TimeRangeModel>(), AccumulateTimeRangeCells));
                        start = current;
                    }
                }
            }

            // Return the last timeline cell
            if (start < current)
            {
                yield return new TimelineCellModel(TimeSpan.FromMinutes(start * MinutesPerSlot), TimeSpan.FromMinutes(current * MinutesPerSlot), timeRangeCells.Skip(start).Take(current - start).Aggregate(new HashSet<TimeRangeModel>(), AccumulateTimeRangeCells));
            }
        }

        internal static void AddOrMergeTimeRanges(IConcurrentObservableCollection<TimeRangeModel> existingTimeRangeCollection, ConcurrentObservableCollection<TimeRangeModel> newTimeRangeCollection)
        {
            IEnumerable<TimeRangeModel> mergedTimeRangeCollection = MergeOverlappingTimeRanges(newTimeRangeCollection);

            foreach (TimeRangeModel newRange in mergedTimeRangeCollection)
            {
                if (!newRange.StartTime.HasValue || !newRange.EndTime.HasValue)
                {
                    continue;
                }

                // Existing ranges that overlap or merely touch the new one count, since the bounds
                // use <= and >=; e.g. existing 08:00–09:00 and new 09:00–10:00 merge into
                // 08:00–10:00. Existing ranges without both times are never matched.
                List<TimeRangeModel> overlapping = existingTimeRangeCollection
                    .Where(tr => tr.StartTime.HasValue && tr.EndTime.HasValue &&
                                 tr.StartTime <= newRange.EndTime &&
                                 tr.EndTime >= newRange.StartTime)
                    .ToList();

                if (overlapping.Count > 0)
                {
                    TimeSpan? earliestStart = overlapping.Min(tr => tr.StartTime);
                    TimeSpan? latestEnd = overlapping.Max(tr => tr.EndTime);

                    TimeSpan? mergedStart = newRange.StartTime < earliestStart ? newRange.StartTime : earliestStart;
                    TimeSpan? mergedEnd = newRange.EndTime > latestEnd ? newRange.EndTime : latestEnd;

                    // The overlapped ranges are replaced by one new object from the earliest start
                    // to the latest end; later new ranges are tested against this updated
                    // collection, so an existing range bridging two new ones ends as a single
                    // span.
                    foreach (TimeRangeModel overlap in overlapping)
                    {
                        _ = existingTimeRangeCollection.Remove(overlap);
                    }

                    existingTimeRangeCollection.Add(new TimeRangeModel { StartTime = mergedStart, EndTime = mergedEnd });
                }
                else
                {
                    existingTimeRangeCollection.Add(newRange);
                }
            }
        }

        internal static List<TimeRangeModel> MergeOverlappingTimeRanges(ConcurrentObservableCollection<TimeRangeModel> timeRangeCollection)
        {
            // Only complete ranges are kept; the validation below throws ArgumentException when a
            // start is not before its end.
            List<TimeRangeModel> timeRanges = timeRangeCollection.Where(tr => tr.StartTime.HasValue && tr.EndTime.HasValue).ToList();

            if (timeRanges.Count == 0)
            {
                return new List<TimeRangeModel>();
            }

            foreach (TimeRangeModel range in timeRanges)
            {
                ValidateTimeRange(range);
            }

            List<TimeRangeModel> sortedRanges = timeRanges.OrderBy(tr => tr.StartTime).ToList();

            List<TimeRangeModel> merged = new() { sortedRanges[0] };

            for (int i = 1; i < sortedRanges.Count; i++)
            {
                // Sorted by start, each range either extends the last merged one or opens a new
                // one, writing EndTime on the incoming objects: 08:00–09:30, 09:00–10:00,
                // 11:00–12:00 become 08:00–10:00 and 11:00–12:00, the first object's end now
                // 10:00.
                TimeRangeModel last = merged.Last();
                TimeRangeModel current = sortedRanges[i];

                if (current.StartTime <= last.EndTime)
                {
                    last.EndTime = current.EndTime > last.EndTime ? current.EndTime : last.EndTime;
                }
                else
                {
                    merged.Add(current);
                }
            }

            return merged;
        }

        private static HashSet<TimeRangeModel> AccumulateTimeRangeCells(HashSet<TimeRangeModel> x, IEnumerable<TimeRangeModel> y)
        {
            // Null cells are skipped; the seed set is modified and returned so the Aggregate call
            // builds one union.
            if (y == null)
            {
                return x;
            }

            x.UnionWith(y);
            return x;
        }

        private static void ValidateTimeRange(TimeRangeModel range)
        {
            if (!range.StartTime.HasValue || !range.EndTime.HasValue)
            {
                throw new ArgumentException("StartTime and EndTime must not be null.");
            }

            if (range.StartTime >= range.EndTime)
            {
                throw new ArgumentException("StartTime must be less than EndTime.");
            }
        }
    }
}
