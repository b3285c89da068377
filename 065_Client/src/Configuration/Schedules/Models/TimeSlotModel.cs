using System;
using System.Linq;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;

namespace Client.Configuration.Schedules.Models
{
    /// <summary>
    /// The time ranges of a schedule on one day (a weekday or a date range, by subclass).
    /// </summary>
    public abstract class TimeSlotModel : DatabaseModel, ICloneable
    {
        protected TimeSlotModel()
        {
            TimeRanges = new ConcurrentObservableCollection<TimeRangeModel>();
        }

        public ConcurrentObservableCollection<TimeRangeModel> TimeRanges
        {
            get => Get<ConcurrentObservableCollection<TimeRangeModel>>();
            set => Set(value);
        }

        public abstract object Clone();

        /// <summary>
        /// The ranges are copied, not shared, so editing the copy leaves the source alone.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            TimeSlotModel other = (TimeSlotModel)model;
            bool retVal = base.UpdateObject(other, parameter);

            var timeRanges = new ConcurrentObservableCollection<TimeRangeModel>();
            timeRanges.AddRange(other.TimeRanges.Select(timeRange => (TimeRangeModel)timeRange.Clone()));
            TimeRanges = timeRanges;

            return retVal;
        }
    }
}
