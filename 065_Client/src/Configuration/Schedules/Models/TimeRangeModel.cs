using System;
using Client.Common;

namespace Client.Configuration.Schedules.Models
{
    /// <summary>
    /// A range of the day, from StartTime to EndTime; either may be unset while it is being edited.
    /// </summary>
    public class TimeRangeModel : DatabaseModel, ICloneable
    {
        public TimeSpan? StartTime
        {
            get => Get<TimeSpan?>();
            set => Set(value);
        }

        public TimeSpan? EndTime
        {
            get => Get<TimeSpan?>();
            set => Set(value);
        }

        /// <summary>
        /// Both ends set and the start before the end (the rule TimeRangeHelper holds a range to).
        /// </summary>
        public bool IsValid()
        {
            return StartTime.HasValue && EndTime.HasValue && StartTime < EndTime;
        }

        public object Clone()
        {
            return new TimeRangeModel { Id = Id, Version = Version, StartTime = StartTime, EndTime = EndTime };
        }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            TimeRangeModel other = (TimeRangeModel)model;
            bool retVal = base.UpdateObject(other, parameter);

            StartTime = other.StartTime;
            EndTime = other.EndTime;

            return retVal;
        }
    }
}
