/*
 * Decides whether two time slots hold the same schedule content, for use in hash-based sets. Slots
 * must have exactly the same runtime type; week slots compare the day of week and the time ranges,
 * and day slots compare the start date, end date and time ranges. Time ranges are compared without
 * regard to order, and the hash codes sort the per-range hashes so they agree with that.
 */
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Schedules.Private
{
    internal class TimeSlotEqualityComparer : IEqualityComparer<TimeSlotModel>
    {
        private readonly TimeRangeEqualityComparer timeRangeEqualityComparer = new();

        public bool Equals(TimeSlotModel x, TimeSlotModel y)
        {
            if (x is null && y is null)
            {
                return true;
            }

            if (x is null || y is null)
            {
                return false;
            }

            // Exact runtime types are compared, so a subclass never equals its base type.
            if (x.GetType() != y.GetType())
            {
                return false;
            }

            switch (x)
            {
                case WeekTimeSlotModel xWeek when y is WeekTimeSlotModel yWeek:
                    // Compare WeekTimeSlotModel: Only DayOfWeek and TimeRanges matter for weekly schedule
                    return xWeek.DayOfWeek == yWeek.DayOfWeek && TimeRangesEqual(xWeek.TimeRanges, yWeek.TimeRanges);

                case DayTimeSlotModel xDay when y is DayTimeSlotModel yDay:
                    // Compare DayTimeSlotModel: StartDate, EndDate, and TimeRanges matter for daily schedule
                    return xDay.StartDate == yDay.StartDate && xDay.EndDate == yDay.EndDate && TimeRangesEqual(xDay.TimeRanges, yDay.TimeRanges);

                // Any other slot type is never equal, not even to the same instance, and hashes to
                // 0 below.
                default:
                    return false; // Types don't match typed schedules, just return false
            }
        }

        public int GetHashCode(TimeSlotModel obj)
        {
            switch (obj)
            {
                // Hash code generation for WeekTimeSlotModel
                case WeekTimeSlotModel weekSlot:
                    return HashCode.Combine(weekSlot.DayOfWeek, GetTimeRangesHashCode(weekSlot.TimeRanges));

                // Hash code generation for DayTimeSlotModel
                case DayTimeSlotModel daySlot:
                    return HashCode.Combine(daySlot.StartDate, daySlot.EndDate, GetTimeRangesHashCode(daySlot.TimeRanges));

                default:
                    return 0; // If the type is unknown, return 0, just to fulfill compiler requirements.
            }
        }

        private bool TimeRangesEqual(IList<TimeRangeModel> x, IList<TimeRangeModel> y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // Counts are checked first, then both lists are sorted by start and end so the same
            // ranges in another order match, e.g. [10–11, 08–09] equals [08–09, 10–11].
            return x.Count == y.Count && x.OrderBy(r => r.StartTime).ThenBy(r => r.EndTime).SequenceEqual(y.OrderBy(r => r.StartTime).ThenBy(r => r.EndTime), timeRangeEqualityComparer);
        }

        private int GetTimeRangesHashCode(IList<TimeRangeModel> timeRanges)
        {
            // Per-range hashes are sorted before combining, so list order does not change the
            // result; a null list hashes to 0, matching Equals, which treats two null lists as
            // equal.
            return timeRanges?.Select(timeRange => timeRangeEqualityComparer.GetHashCode(timeRange)).OrderBy(h => h).Aggregate(0, HashCode.Combine) ?? 0;
        }
    }
}
