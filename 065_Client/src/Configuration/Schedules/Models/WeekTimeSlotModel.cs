using System;
using Client.Common;

namespace Client.Configuration.Schedules.Models
{
    /// <summary>
    /// A time slot that repeats on one weekday.
    /// </summary>
    public class WeekTimeSlotModel : TimeSlotModel
    {
        public DayOfWeek DayOfWeek
        {
            get => Get<DayOfWeek>();
            set => Set(value);
        }

        public override object Clone()
        {
            WeekTimeSlotModel weekTimeSlot = new() { Id = Id, Version = Version };

            weekTimeSlot.UpdateObject(this, null);

            return weekTimeSlot;
        }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            WeekTimeSlotModel other = (WeekTimeSlotModel)model;
            bool retVal = base.UpdateObject(other, parameter);

            DayOfWeek = other.DayOfWeek;

            return retVal;
        }
    }
}
