/*
 * Treats two time ranges as equal when their start and end times match, with a hash built from the
 * same two values, so ranges can key sets and dictionaries; two nulls count as equal, one null as
 * unequal.
 */
namespace Client.Configuration.Schedules.Private {
    using System;
    using System.Collections.Generic;
    using Client.Configuration.Schedules.Models;

    internal class TimeRangeEqualityComparer : IEqualityComparer<TimeRangeModel> {
        public bool Equals(TimeRangeModel? x, TimeRangeModel? y) {
            if (x is null && y is null) {
                return true;
            }

            if (x is null || y is null) {
                return false;
            }

            return x.StartTime == y.StartTime && x.EndTime == y.EndTime;
        }

        public int GetHashCode(TimeRangeModel obj) {
            return HashCode.Combine(obj.StartTime, obj.EndTime);
        }
    }
}
