/*
 * A timeslot that repeats weekly on one day of the week, adding that day to the start time and
 * duration from TimeslotDto.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Schedule
{
    [DataContract]
    public sealed class TimeslotRepeatWeeklyDto : TimeslotDto
    {
        [DataMember]
        private DayOfWeek dayOfWeek;

        /// <summary>
        /// Leaves the day at default(DayOfWeek), which is Sunday, and the base fields at zero or
        /// null.
        /// </summary>
        public TimeslotRepeatWeeklyDto()
        {
        }

        public TimeslotRepeatWeeklyDto(int? id, int? version, int hour, int minute, int second, DayOfWeek dayOfWeek, string duration)
            : base(id, version, hour, minute, second, duration)
        {
            this.dayOfWeek = dayOfWeek;
        }

        /// <summary>
        /// Exposes the dayOfWeek field under the name Weekday.
        /// </summary>
        public DayOfWeek Weekday
        {
            get { return dayOfWeek; }
            set { dayOfWeek = value; }
        }
    }
}
