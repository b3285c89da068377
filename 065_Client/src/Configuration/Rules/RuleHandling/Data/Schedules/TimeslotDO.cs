/*
 * Describes a recurring time window by a start hour, minute and second plus a duration. One
 * subclass handles daily slots and the other a weekday in a weekly repeat. The values are plain
 * fields with no range checks, so an hour of 25 or a negative duration is stored as given. Each
 * subclass's Clone passes every field, including Id, Version and ServerId, to its full
 * constructor, so copies are separate objects with the same values.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Schedules
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Telvonex.ClientCommunication.Servers;

    using Client.Common;

    public abstract class TimeslotDO : DbDo, ICloneable
    {
        private int hour;
        private int minute;
        private int second;
        private long duration;

        public abstract object Clone();

        /// <summary>
        /// Leaves hour, minute, second and duration at zero.
        /// </summary>
        protected TimeslotDO()
        {
        }

        protected TimeslotDO(int? id, int? version, ServerId serverId, int hour, int minute, int second, long duration)
            : base(id, version, serverId)
        {
            this.hour = hour;
            this.minute = minute;
            this.second = second;
            this.duration = duration;
        }

        public int Hour
        {
            get
            {
                return this.hour;
            }
            set
            {
                this.hour = value;
            }
        }

        public int Minute
        {
            get
            {
                return this.minute;
            }
            set
            {
                this.minute = value;
            }
        }
        
        /// <summary>
        /// Virtual, so a subclass may compute or check the duration; this class does not fix its
        /// unit.
        /// </summary>
        public virtual long Duration
        {
            get
            {
                return this.duration;
            }
            set
            {
                this.duration = value;
            }
        }

        public int Second
        {
            get
            {
                return this.second;
            }
            set
            {
                this.second = value;
            }
        }
    }
    
    public class TimeslotDailyDO : TimeslotDO
    {
        /// <summary>
        /// Leaves every time value at zero for a caller to fill in through the setters.
        /// </summary>
        public TimeslotDailyDO()
            :base()
        {
        }

        public TimeslotDailyDO(int? id, int? version, ServerId serverId, int hour, int minute, int second, long duration)
            : base(id, version, serverId, hour, minute, second, duration)
        {
        }

        public override object Clone()
        {
            return new TimeslotDailyDO(this.Id, this.Version, this.ServerId, this.Hour, this.Minute, this.Second, this.Duration);
        }
    }

    public class TimeslotRepeatWeeklyDO : TimeslotDO
    {
        private DayOfWeek dayOfWeek;

        /// <summary>
        /// Weekday starts as DayOfWeek.Sunday, the enum's zero value.
        /// </summary>
        public TimeslotRepeatWeeklyDO()
            :base()
        {
        }

        /// <summary>
        /// The parameter order differs from the base constructor: the weekday comes before the
        /// duration.
        /// </summary>
        public TimeslotRepeatWeeklyDO(int? id, int? version, ServerId serverId, int hour, int minute, int second, DayOfWeek dayOfWeek, long duration) 
            : base(id, version, serverId, hour, minute, second, duration)
        {
            this.dayOfWeek = dayOfWeek;
        }

        public DayOfWeek Weekday
        {
            get
            {
                return this.dayOfWeek;
            }
            set
            {
                this.dayOfWeek = value;
            }
        }

        public override object Clone()
        {
            return new TimeslotRepeatWeeklyDO(this.Id, this.Version, this.ServerId, this.Hour, this.Minute, this.Second, this.Weekday, this.Duration);
        }
    }
}
