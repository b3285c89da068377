/*
 * One schedule timeslot: a start time in hour, minute and second, a duration and an optional
 * weekday, plus UI flags for hover and selection. Clone passes identity, time, duration and
 * weekday through the full constructor, so the copy's UI flags start at their defaults.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common;

namespace Client.Configuration.Rules.RuleHandling.Data.Schedules
{
    public class TimeslotModel : DatabaseModel, ICloneable
    {
        public const int MinutesPerSlot = 5;

        public TimeslotModel()
        {
        }

        public TimeslotModel(int? id, int? version, ServerId serverId, int hour, int minute, int second, long duration, DayOfWeek? weekday = null) : base(id, version, serverId)
        {
            Hour = hour;
            Minute = minute;
            Second = second;
            Duration = duration;
            Weekday = weekday;
        }

        public int Hour
        {
            get => Get<int>();
            set => Set(value);
        }

        public int Minute
        {
            get => Get<int>();
            set => Set(value);
        }

        public long Duration
        {
            get => Get<long>();
            set => Set(value);
        }

        public int Second
        {
            get => Get<int>();
            set => Set(value);
        }

        /// <summary>
        /// Unlike the other properties, Weekday is a plain auto-property rather than stored through
        /// Get and Set; it stays null when the constructor's weekday argument is omitted.
        /// </summary>
        public DayOfWeek? Weekday { get; set; }

        public bool IsMouseOver
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsMultiSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShouldSelect
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Virtual so derived slot types can return copies of their own type; both schedule models
        /// cast the result back to TimeslotModel.
        /// </summary>
        public virtual object Clone()
        {
            return new TimeslotModel(Id, Version, ServerId, Hour, Minute, Second, Duration, Weekday);
        }
    }
}
