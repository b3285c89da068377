/*
 * Holds a server's schedule as a database model: a name, recurrence and schedule type, timeslots
 * and per-date exceptions, all kept through the inherited Get and Set calls. Clone builds an empty
 * model with the same id, version and server and then runs UpdateObject. UpdateObject rebuilds
 * both collections from clones of the source's items, so a copy shares no timeslot or exception
 * objects with its source. IsSameAs compares two schedules by content rather than identity.
 * NullSchedule is a shared empty placeholder.
 */
using System;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Schedule;

namespace Client.Configuration.Rules.RuleHandling.Data.Schedules
{
    public class ScheduleConfigurationModel : DatabaseModel, ICloneable, IFilterable
    {
        /// <summary>
        /// Parameterless form, used by the NullSchedule initializer: no id or version, an empty
        /// server id, and both collections created empty.
        /// </summary>
        public ScheduleConfigurationModel() : base(null, null, ServerId.Empty)
        {
            Timeslots = new ConcurrentObservableCollection<TimeslotModel>();
            ScheduleExceptions = new ConcurrentObservableCollection<ScheduleExceptionModel>();
        }

        /// <summary>
        /// A new schedule of a server, not yet stored (no id or version).
        /// </summary>
        public ScheduleConfigurationModel(ServerId serverId) : this(null, null, serverId)
        {
        }

        /// <summary>
        /// Each constructor creates fresh collections, so both are non-null after construction
        /// unless a caller passes null timeslots to the seven-argument form.
        /// </summary>
        public ScheduleConfigurationModel(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            Timeslots = new ConcurrentObservableCollection<TimeslotModel>();
            ScheduleExceptions = new ConcurrentObservableCollection<ScheduleExceptionModel>();
        }

        public ScheduleConfigurationModel(int? id, int? version, ServerId serverId, string name, RecurrenceTypeDto recurrenceType) : base(id, version, serverId)
        {
            Name = name;
            Timeslots = new ConcurrentObservableCollection<TimeslotModel>();
            RecurrenceType = recurrenceType;
            ScheduleExceptions = new ConcurrentObservableCollection<ScheduleExceptionModel>();
        }

        /// <summary>
        /// The caller's timeslot collection is stored as is, not copied, so later changes to it
        /// show up in this model; exceptions start empty.
        /// </summary>
        public ScheduleConfigurationModel(int? id, int? version, ServerId serverId, string name, IConcurrentObservableCollection<TimeslotModel> timeslots, RecurrenceTypeDto recurrenceType, ScheduleTypeDto scheduleType) : base(id, version, serverId)
        {
            Name = name;
            Timeslots = timeslots;
            RecurrenceType = recurrenceType;
            ScheduleType = scheduleType;
            ScheduleExceptions = new ConcurrentObservableCollection<ScheduleExceptionModel>();
        }

        public string Name
        {
            get => Get<string>();
            // Every Name assignment also overwrites DisplayName with the same value; DisplayName
            // can still be set on its own afterwards and then differ from Name.
            set
            {
                DisplayName = value;
                Set(value);
            }
        }

        public string ServerName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string DisplayName
        {
            get => Get<string>();
            set => Set(value);
        }

        public ScheduleTypeDto ScheduleType
        {
            get => Get<ScheduleTypeDto>();
            set => Set(value);
        }

        public RecurrenceTypeDto RecurrenceType
        {
            get => Get<RecurrenceTypeDto>();
            set => Set(value);
        }

        public bool IsInUse
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<ScheduleExceptionModel> ScheduleExceptions
        {
            get => Get<ConcurrentObservableCollection<ScheduleExceptionModel>>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<TimeslotModel> Timeslots
        {
            get => Get<ConcurrentObservableCollection<TimeslotModel>>();
            set => Set(value);
        }

        /// <summary>
        /// Identity goes through the constructor and all other content through UpdateObject with a
        /// null parameter, whose return value is ignored here; DisplayName comes along through the
        /// Name setter.
        /// </summary>
        public object Clone()
        {
            var clone = new ScheduleConfigurationModel(Id, Version, ServerId);
            clone.UpdateObject(this, null);

            return clone;
        }

        /// <summary>
        /// Only the name is offered for filtering.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { Name };
        }

        /// <summary>
        /// Static single-event placeholder with an empty name and empty collections; being one
        /// shared instance, any change to it is seen by every user.
        /// </summary>
        public static ScheduleConfigurationModel NullSchedule { get; } = new ScheduleConfigurationModel
        {
            Name = string.Empty,
            Timeslots = new ConcurrentObservableCollection<TimeslotModel>(),
            RecurrenceType = RecurrenceTypeDto.SingleEvent,
            ScheduleType = ScheduleTypeDto.PreMonth,
            ScheduleExceptions = new ConcurrentObservableCollection<ScheduleExceptionModel>()
        };

        /// <summary>
        /// True when both schedules have the same name, recurrence and schedule type, and matching
        /// timeslots and exceptions. Ids, versions, server, ServerName, DisplayName, IsInUse and
        /// timeslot seconds are not compared. A null other gives false.
        /// </summary>
        public bool IsSameAs(ScheduleConfigurationModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (Name != other.Name ||
                RecurrenceType != other.RecurrenceType ||
                ScheduleType != other.ScheduleType)
            {
                return false;
            }

            // The count checks come before the costlier matching below. Two slots match when hour,
            // minute, duration and weekday are equal. For example, slots with Hour 8, Minute 0,
            // Duration 12 and Weekday Monday match even if their Second values differ.
            if (Timeslots.Count() != other.Timeslots.Count())
            {
                return false;
            }

            if (ScheduleExceptions.Count() != other.ScheduleExceptions.Count())
            {
                return false;
            }

            // Matching runs both ways: first every slot of other needs a counterpart here, then
            // every slot here needs one in other.
            if (other.Timeslots.Any(timeslot => !Timeslots.Any(t =>
                    t.Hour == timeslot.Hour &&
                    t.Minute == timeslot.Minute && t.Duration == timeslot.Duration &&
                    t.Weekday == timeslot.Weekday)))
            {
                return false;
            }

            if (Timeslots.Any(timeslot => !other.Timeslots.Any(t =>
                t.Hour == timeslot.Hour &&
                t.Minute == timeslot.Minute && t.Duration == timeslot.Duration &&
                t.Weekday == timeslot.Weekday)))
            {
                return false;
            }

            // Exceptions are paired by calendar date only, with the time of day dropped through
            // .Date. The first exception here on that date is used, and its timeslots are compared
            // the same way as the schedule's own.
            foreach (var otherScheduleException in other.ScheduleExceptions)
            {
                var scheduleException = ScheduleExceptions.FirstOrDefault(o => o.ActiveDate.Date == otherScheduleException.ActiveDate.Date);
                if (scheduleException == null)
                {
                    return false;
                }

                if (otherScheduleException.Timeslots.Count() != scheduleException.Timeslots.Count())
                {
                    return false;
                }

                if (otherScheduleException.Timeslots.Any(timeslot => !scheduleException.Timeslots.Any(t =>
                        t.Hour == timeslot.Hour &&
                        t.Minute == timeslot.Minute &&
                        t.Duration == timeslot.Duration &&
                        t.Weekday == timeslot.Weekday)))
                {
                    return false;
                }

                if (scheduleException.Timeslots.Any(timeslot => !otherScheduleException.Timeslots.Any(t =>
                        t.Hour == timeslot.Hour &&
                        t.Minute == timeslot.Minute &&
                        t.Duration == timeslot.Duration &&
                        t.Weekday == timeslot.Weekday)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies another schedule's content into this one: the base part first, whose result is
        /// returned, then the scalar fields, then new collections of cloned items. Assigning new
        /// collections rather than clearing the old ones leaves any collection obtained earlier
        /// from the getters unchanged. The cast throws InvalidCastException if model is a different
        /// DatabaseModel type.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            var config = (ScheduleConfigurationModel)model;

            var updated = base.UpdateObject(config, parameter);

            Name = config.Name;
            RecurrenceType = config.RecurrenceType;
            ScheduleType = config.ScheduleType;
            IsInUse = config.IsInUse;

            Timeslots = new ConcurrentObservableCollection<TimeslotModel>();
            foreach (var timeslot in config.Timeslots)
            {
                // TimeslotModel.Clone is virtual, so a derived slot type supplies its own copy,
                // which is cast back to TimeslotModel.
                var clonedTimeSlot = (TimeslotModel)timeslot.Clone();
                Timeslots.Add(clonedTimeSlot);
            }

            // ScheduleExceptionModel.Clone also clones its own timeslots, so the copied exceptions
            // share no slot objects with config.
            ScheduleExceptions = new ConcurrentObservableCollection<ScheduleExceptionModel>();
            foreach (var scheduleException in config.ScheduleExceptions)
            {
                var clonedScheduleException = (ScheduleExceptionModel)scheduleException.Clone();
                ScheduleExceptions.Add(clonedScheduleException);
            }
            
            return updated;
        }
    }
}
