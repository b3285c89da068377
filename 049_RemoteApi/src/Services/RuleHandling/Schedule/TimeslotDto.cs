/*
 * Abstract base for a schedule timeslot: a start time of day kept as separate hour, minute and
 * second, plus a duration kept as a string. KnownType lists both subclasses, so a member typed as
 * TimeslotDto can carry either one through serialization.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.RuleHandling.Schedule
{
    [DataContract]
    [KnownType(typeof(TimeslotRepeatWeeklyDto))]
    [KnownType(typeof(TimeslotDailyDto))]
    public abstract class TimeslotDto : DBDto
    {
        [DataMember]
        private int hour;

        [DataMember]
        private int minute;

        [DataMember]
        private int second;

        [DataMember]
        private string duration;

        /// <summary>
        /// Leaves every field at zero or null; TimeslotRepeatWeeklyDto's parameterless constructor
        /// calls it.
        /// </summary>
        protected TimeslotDto()
        {}

        /// <summary>
        /// Stores the values as given, with no range check on hour, minute, second or the duration
        /// text.
        /// </summary>
        protected TimeslotDto(int? id, int? version, int hour, int minute, int second, string duration)
            : base(id, version)
        {
            this.hour = hour;
            this.minute = minute;
            this.second = second;
            this.duration = duration;
        }

        public int Hour
        {
            get { return hour; }
            set { hour = value; }
        }

        public int Minute
        {
            get { return minute; }
            set { minute = value; }
        }

        /// <summary>
        /// Virtual, so a subclass may change how Duration is read or stored.
        /// </summary>
        public virtual string Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public int Second
        {
            get { return second; }
            set { second = value; }
        }
    }
}
