/*
 * Holds a named schedule: its schedule and recurrence types, an in-use flag, a list of timeslots
 * and a list of per-day override schedules. The override list is a dependency property, while
 * Timeslots is a plain field, so only the former goes through the dependency property system.
 * GetOverrideScheduleActiveAtDate and RemoveOverrideSchedule find and remove the override for a
 * day under one lock. Clone creates a schedule with the same Id, Version and ServerId and fills it
 * through UpdateObject, which copies the scalar values and rebuilds both lists from clones.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Schedules
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;

    using Client.Common;

    using WindowsClientApi.Services.RuleHandling;
    using WindowsClientApi.Services.RuleHandling.Schedule;

    public class ScheduleConfigurationDO : DbDo, ICloneable
    {
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(ScheduleConfigurationDO), null);
        public static readonly DependencyProperty ScheduleTypeProperty = DependencyProperty.Register("ScheduleType", typeof (ScheduleTypeDto), typeof(ScheduleConfigurationDO), null);
        public static readonly DependencyProperty RecurrenceTypeProperty = DependencyProperty.Register("RecurrenceType", typeof (RecurrenceTypeDto), typeof(ScheduleConfigurationDO), null);
        public static readonly DependencyProperty IsInUseProperty = DependencyProperty.Register("IsInUse", typeof (bool), typeof(ScheduleConfigurationDO), null);
        public static readonly DependencyProperty OverrideSchedulesProperty = DependencyProperty.Register("OverrideSchedules", typeof(ObservableCollection<OverrideScheduleDO>), typeof(ScheduleConfigurationDO), null);
        
        private ObservableCollection<TimeslotDO> timeslots = null;
        /// <summary>
        /// Shared by the lookup and the removal of override schedules, so a removal and a lookup
        /// through those two methods do not run at the same time.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Creates a schedule with no Id or Version and ServerId.Empty; ScheduleType and
        /// RecurrenceType keep the default values of their enum types.
        /// </summary>
        public ScheduleConfigurationDO():base(null, null, ServerId.Empty)
        {
            this.timeslots = new ObservableCollection<TimeslotDO>();
            this.OverrideSchedules = new ObservableCollection<OverrideScheduleDO>();
        }

        public ScheduleConfigurationDO(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            this.timeslots = new ObservableCollection<TimeslotDO>();
            this.OverrideSchedules = new ObservableCollection<OverrideScheduleDO>();
        }

        public ScheduleConfigurationDO(int? id, int? version, ServerId serverId, string name, RecurrenceTypeDto recurrenceType)
            :base(id, version, serverId)
        {
            Name = name;
            this.timeslots = new ObservableCollection<TimeslotDO>();
            // ScheduleType is not set here, so it keeps its enum default.
            this.RecurrenceType = recurrenceType;
            this.OverrideSchedules = new ObservableCollection<OverrideScheduleDO>();
        }

        public ScheduleConfigurationDO(int? id, int? version, ServerId serverId, string name, ObservableCollection<TimeslotDO> timeslots, RecurrenceTypeDto recurrenceType, ScheduleTypeDto scheduleType)
            :base(id, version, serverId)
        {
            Name = name;
            // The given collection is stored as it is, not copied, so later changes through either
            // reference affect the same list; a null argument leaves Timeslots null.
            this.timeslots = timeslots;
            this.RecurrenceType = recurrenceType;
            this.ScheduleType = scheduleType;
            this.OverrideSchedules = new ObservableCollection<OverrideScheduleDO>();
        }

        public string Name
        {
            get
            {
                return (string)this.GetValue(NameProperty);
            }
            set
            {
                this.SetValue(NameProperty, value);
            }
        }

        public ScheduleTypeDto ScheduleType
        {
            get
            {
                return (ScheduleTypeDto)this.GetValue(ScheduleTypeProperty);
            }
            set
            {
                this.SetValue(ScheduleTypeProperty, value);
            }
        }

        public RecurrenceTypeDto RecurrenceType
        {
            get
            {
                return (RecurrenceTypeDto)this.GetValue(RecurrenceTypeProperty);
            }
            set
            {
                this.SetValue(RecurrenceTypeProperty, value);
            }
        }

        public bool IsInUse
        {
            get
            {
                return (bool)this.GetValue(IsInUseProperty);
            }
            set
            {
                this.SetValue(IsInUseProperty, value);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Needed when setting it in the AcsDtoDOConverter")]
        public ObservableCollection<OverrideScheduleDO> OverrideSchedules
        {
            get
            {
                return (ObservableCollection<OverrideScheduleDO>)this.GetValue(OverrideSchedulesProperty);
            }
            set
            {
                this.SetValue(OverrideSchedulesProperty, value);
            }
        }

        /// <summary>
        /// Note that this property is never used for WeeklyRepeat or DailySchedules.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Needed when setting it in the AcsDtoDOConverter")]
        public ObservableCollection<TimeslotDO> Timeslots
        {
            // Backed by a plain field, so replacing the collection raises no dependency property
            // change.
            get { return this.timeslots; }
            set
            {
                this.timeslots = value;
            }
        }

        public OverrideScheduleDO GetOverrideScheduleActiveAtDate(DateTime date)
        {
            lock (this.syncRoot)
            {
                // Returns the first override in collection order whose day matches, or null when
                // none does; IsActiveAt ignores the time of day.
                foreach (var overrideSchedule in this.OverrideSchedules)
                {
                    if (overrideSchedule.IsActiveAt(date))
                    {
                        return overrideSchedule;
                    }
                }
                return null;
            }
        }


        public void RemoveOverrideSchedule(DateTime dt)
        {
            OverrideScheduleDO result;
            lock (this.syncRoot)
            {
                // The nested call takes syncRoot again on the same thread, which Monitor allows,
                // so the lookup and the removal happen under one hold of the lock. Only the first
                // matching override is removed; any further overrides for the same day remain.
                result = this.GetOverrideScheduleActiveAtDate(dt);
                if (result != null)
                {
                    this.OverrideSchedules.Remove(result);
                }
            }
        }
        
        /// <summary>
        /// Performs a deep copy of the schedule configuration.
        /// </summary>
        public object Clone()
        {
            var result = new ScheduleConfigurationDO(this.Id, this.Version, this.ServerId);

            // UpdateObject does the deep copy, so the clone shares no timeslot or override objects
            // with this schedule.
            result.UpdateObject(this);

            return result;
        }

        protected override bool UpdateObject(DbDo dependencyObject)
        {
            // The cast throws InvalidCastException if the argument is not a
            // ScheduleConfigurationDO.
            var item = (ScheduleConfigurationDO)dependencyObject;

            // The base copy runs first, and its result is passed on unchanged as this method's
            // result.
            var result = base.UpdateObject(item);

            Name = item.Name;
            RecurrenceType = item.RecurrenceType;
            ScheduleType = item.ScheduleType;
            IsInUse = item.IsInUse;

            // New collections are created instead of clearing the old ones, so anyone still
            // holding the previous Timeslots or OverrideSchedules collection keeps the old
            // contents.
            this.Timeslots = new ObservableCollection<TimeslotDO>();
            foreach (TimeslotDO timeslot in item.Timeslots)
            {
                var clone = (TimeslotDO)timeslot.Clone();
                this.Timeslots.Add(clone);
            }

            this.OverrideSchedules = new ObservableCollection<OverrideScheduleDO>();
            foreach (var overrideSchedule in item.OverrideSchedules)
            {
                var clone = (OverrideScheduleDO)overrideSchedule.Clone();
                this.OverrideSchedules.Add(clone);
            }

            return result;
        }
    }
}
