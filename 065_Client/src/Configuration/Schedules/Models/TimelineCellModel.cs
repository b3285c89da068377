using System;
using System.Collections.Generic;

namespace Client.Configuration.Schedules.Models
{
    /// <summary>
    /// A stretch of the day timeline, from StartTime to EndTime, covered by the time ranges in it (none for an
    /// empty stretch).
    /// </summary>
    public class TimelineCellModel
    {
        public TimelineCellModel(TimeSpan startTime, TimeSpan endTime, HashSet<TimeRangeModel> timeRanges)
        {
            StartTime = startTime;
            EndTime = endTime;
            TimeRanges = timeRanges;
        }

        public TimeSpan StartTime { get; }

        public TimeSpan EndTime { get; }

        public HashSet<TimeRangeModel> TimeRanges { get; }
    }
}
