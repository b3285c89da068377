/*
 * A schedule held in the base model's keyed value store, with a name, schedule and slot types, an
 * in-use flag and three child collections: its time slots and its linked override and main
 * schedules. Clone and UpdateObject together make deep copies, rebuilding each child collection
 * from clones of the other schedule's items. IsSameAs compares content rather than references and
 * treats time slots and overrides as unordered sets. GetFilterableObjects and the two
 * comma-separated strings expose the names for filtering and display.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;
using Client.Configuration.Schedules.Private;

namespace Client.Configuration.Schedules.Models
{
    public class ScheduleModel : DatabaseModel, ICloneable, IFilterable
    {
        /// <summary>
        /// One shared instance with no Id and an empty server id; a change made to it is seen by
        /// every caller that uses it.
        /// </summary>
        public static ScheduleModel NullSchedule { get; } = new ScheduleModel();

        public ScheduleModel() : this(null, ServerId.Empty)
        {
        }

        /// <summary>
        /// The child collections are created here so they are never null after construction;
        /// UpdateObject clears and refills them rather than replacing them.
        /// </summary>
        public ScheduleModel(int? id, ServerId serverId) : base(id, null, serverId)
        {
            TimeSlots = new ConcurrentObservableCollection<TimeSlotModel>();
            Overrides = new ConcurrentObservableCollection<LinkedOverrideModel>();
            Mains = new ConcurrentObservableCollection<LinkedMainModel>();
        }

        public string ServerName
        {
            get
            {
                return Get<string>("ServerName");
            }

            set
            {
                Set(value, "ServerName");
            }
        }

        public string Name
        {
            get
            {
                return Get<string>("Name");
            }

            set
            {
                Set(value, "Name");
            }
        }

        public ScheduleType ScheduleType
        {
            get
            {
                return Get<ScheduleType>("ScheduleType");
            }

            set
            {
                Set(value, "ScheduleType");
            }
        }

        public TimeSlotType TimeSlotType
        {
            get
            {
                return Get<TimeSlotType>("TimeSlotType");
            }

            set
            {
                Set(value, "TimeSlotType");
            }
        }

        public IConcurrentObservableCollection<TimeSlotModel> TimeSlots
        {
            get
            {
                return Get<ConcurrentObservableCollection<TimeSlotModel>>("TimeSlots");
            }

            set
            {
                Set(value, "TimeSlots");
            }
        }

        public bool IsInUse
        {
            get
            {
                return Get<bool>("IsInUse");
            }

            set
            {
                Set(value, "IsInUse");
            }
        }

        public IConcurrentObservableCollection<LinkedOverrideModel> Overrides
        {
            get
            {
                return Get<ConcurrentObservableCollection<LinkedOverrideModel>>("Overrides");
            }

            set
            {
                Set(value, "Overrides");
            }
        }

        /// <summary>
        /// Names appear in collection order, unlike MainsCommaSeparated, which sorts them; an empty
        /// collection gives an empty string.
        /// </summary>
        public string OverridesCommaSeparated => string.Join(", ", this.Overrides.Select(s => s.Name));

        public IConcurrentObservableCollection<LinkedMainModel> Mains
        {
            get
            {
                return Get<ConcurrentObservableCollection<LinkedMainModel>>("Mains");
            }

            set
            {
                Set(value, "Mains");
            }
        }

        public string MainsCommaSeparated => string.Join(", ", this.Mains.OrderBy(s => s.Name).Select(s => s.Name));

        public object Clone()
        {
            // Id, ServerId and Version are given directly; UpdateObject then copies the other
            // values and deep-copies the three child lists.
            ScheduleModel schedule = new(this.Id, this.ServerId) { Version = this.Version };

            schedule.UpdateObject(this, null);

            return schedule;
        }

        public object[] GetFilterableObjects()
        {
            // The name and slot type come first, followed by the filterable values of each linked
            // override and then of each linked main, so a filter can match on any of them.
            List<object> properties = new() { this.Name, TimeSlotType };

            properties.AddRange(this.Overrides.Select(lom => lom.GetFilterableObjects()).Flatten());
            properties.AddRange(this.Mains.Select(lom => lom.GetFilterableObjects()).Flatten());

            return properties.ToArray();
        }

        /// <inheritdoc cref="object.Equals(object)"/>
        public bool IsSameAs(ScheduleModel? otherScheduleModel)
        {
            if (otherScheduleModel == null)
            {
                return false;
            }

            // Ids are compared as nullable ints, so two schedules that both lack an Id pass this
            // check.
            if (this.Id != otherScheduleModel?.Id)
            {
                return false;
            }

            // Names match ignoring case, e.g. "Office" and "OFFICE".
            if (!string.Equals(this.Name, otherScheduleModel.Name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (this.ScheduleType != otherScheduleModel.ScheduleType)
            {
                return false;
            }

            if (this.TimeSlotType != otherScheduleModel.TimeSlotType)
            {
                return false;
            }

            // Time slots are compared as sets under TimeSlotEqualityComparer: order and repeats
            // are ignored, so slots [A, A, B] match [B, A].
            HashSet<TimeSlotModel> thisTimeSlots = new(this.TimeSlots, new TimeSlotEqualityComparer());
            HashSet<TimeSlotModel> otherTimeSlots = new(otherScheduleModel.TimeSlots, new TimeSlotEqualityComparer());

            if (!thisTimeSlots.SetEquals(otherTimeSlots))
            {
                return false;
            }

            // Overrides are checked the same way; Mains, IsInUse and ServerName take no part in
            // the comparison.
            HashSet<LinkedOverrideModel> thisOverrides = new(this.Overrides, new LinkedOverrideEqualityComparer());
            HashSet<LinkedOverrideModel> otherOverrides = new(otherScheduleModel.Overrides, new LinkedOverrideEqualityComparer());

            if (!thisOverrides.SetEquals(otherOverrides))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies other's values into this instance; the cast throws InvalidCastException when
        /// model is another type. ServerName is not among the copied values.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            ScheduleModel other = (ScheduleModel)model;
            bool retVal = base.UpdateObject(other, parameter);

            // copy all model values
            this.Name = other.Name;
            this.ScheduleType = other.ScheduleType;
            this.TimeSlotType = other.TimeSlotType;
            this.IsInUse = other.IsInUse;

            // Update TimeSlots with a deep copy
            this.TimeSlots.Clear();
            List<TimeSlotModel> timeSlots = other.TimeSlots
                .Select(tsm => (TimeSlotModel)tsm.Clone())
                .ToList();
            this.TimeSlots.AddRange(timeSlots);

            // Update Overrides with a deep copy
            this.Overrides.Clear();
            List<LinkedOverrideModel> overrides = other.Overrides
                .Select(lom => (LinkedOverrideModel)lom.Clone())
                .ToList();
            this.Overrides.AddRange(overrides);

            // Update Mains with a deep copy
            this.Mains.Clear();
            List<LinkedMainModel> mains = other.Mains
                .Select(lom => (LinkedMainModel)lom.Clone())
                .ToList();
            this.Mains.AddRange(mains);

            return retVal;
        }
    }
}
