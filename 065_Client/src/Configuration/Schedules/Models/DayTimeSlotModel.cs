/*
 * A time slot bounded by a start date and an end date, both held in the base model's keyed Get/Set
 * value store. Clone creates an instance with the same Id and Version and fills it through
 * UpdateObject, which lets the base class copy its own values first and then adds the two dates.
 */
using Telvonex.Core;
using Client.Common;

namespace Client.Configuration.Schedules.Models
{
    public class DayTimeSlotModel : TimeSlotModel
    {
        public DateTime StartDate
        {
            get
            {
                return Get<DateTime>("StartDate");
            }

            set
            {
                Set(value, "StartDate");
            }
        }

        public DateTime EndDate
        {
            get
            {
                return Get<DateTime>("EndDate");
            }

            set
            {
                Set(value, "EndDate");
            }
        }

        public override object Clone()
        {
            DayTimeSlotModel daytimeslot = new() { Id = Id, Version = Version };

            daytimeslot.UpdateObject(this, null);

            return daytimeslot;
        }

        /// <summary>
        /// Returns whatever the base copy reported; the two dates are copied whatever that result
        /// is.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            DayTimeSlotModel other = (DayTimeSlotModel)model;
            bool retVal = base.UpdateObject(other, parameter);

            this.StartDate = other.StartDate;
            this.EndDate = other.EndDate;

            return retVal;
        }
    }
}
