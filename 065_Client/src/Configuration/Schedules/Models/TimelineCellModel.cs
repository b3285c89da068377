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

        /// <summary>
        /// Set by the timeline view while the pointer is over this cell (a double-click then prefills its times).
        /// </summary>
        public bool IsMouseOver { get; set; }
    }
}
