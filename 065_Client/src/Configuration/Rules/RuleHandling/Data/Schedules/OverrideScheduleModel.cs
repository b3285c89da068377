/*
 * Holds one date-specific schedule override: a day plus its timeslots, stored through the
 * DatabaseModel base's Get/Set storage together with an id, version and server. The calendar
 * control asks it whether it applies to a given day, and it can produce a deep copy of itself.
 */
using System;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;

namespace Client.Configuration.Rules.RuleHandling.Data.Schedules
{
    public class OverrideScheduleModel : DatabaseModel, ICloneable
    {
        /// <summary>
        /// The timeslot collection starts empty, so Clone and IsActiveAt can enumerate it right
        /// after construction.
        /// </summary>
        public OverrideScheduleModel(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            Timeslots = new ConcurrentObservableCollection<TimeslotModel>();
        }

        public DateTime ActiveDate
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<TimeslotModel> Timeslots
        {
            get => Get<IConcurrentObservableCollection<TimeslotModel>>();
            set => Set(value);
        }

        /// <summary>
        /// Copies the id, version, server and date, then clones each timeslot into the clone's own
        /// collection. Changes to the copy's timeslots therefore do not touch this instance's
        /// collection.
        /// </summary>
        public object Clone()
        {
            var clone = new OverrideScheduleModel(Id, Version, ServerId) { ActiveDate = ActiveDate };
            foreach (TimeslotModel timeslot in this.Timeslots)
            {
                clone.Timeslots.Add((TimeslotModel)timeslot.Clone());
            }

            return clone;
        }

        /// <summary>
        /// Compares calendar days only and ignores time of day. A matching day counts only when the
        /// override has at least one timeslot, and a null collection yields false.
        /// </summary>
        public bool IsActiveAt(DateTime date)
        {
            if (ActiveDate.Date == date.Date)
            {
                return Timeslots?.Any() ?? false;
            }

            return false;
        }
    }
}
