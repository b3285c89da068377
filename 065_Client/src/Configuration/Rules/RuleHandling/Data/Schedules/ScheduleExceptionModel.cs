/*
 * A per-date exception to a schedule: a calendar date plus its own timeslot collection. Clone
 * builds a new instance with the same id, version and server, copies the date, and adds a clone of
 * each timeslot to the fresh collection the constructor created. IsActiveAt tells whether the
 * exception applies on a given day.
 */
using System;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;

namespace Client.Configuration.Rules.RuleHandling.Data.Schedules
{
    public class ScheduleExceptionModel : DatabaseModel, ICloneable
    {
        public ScheduleExceptionModel(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            Timeslots = new ConcurrentObservableCollection<TimeslotModel>();
        }

        public DateTime ActiveDate
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        /// <summary>
        /// Should be treated as read only but satisfy the criteria of IConcurrentObservableCollection to bind to
        /// </summary>
        public IConcurrentObservableCollection<TimeslotModel> Timeslots
        {
            get => Get<IConcurrentObservableCollection<TimeslotModel>>();
            set => Set(value);   
        }

        public object Clone()
        {
            var clone = new ScheduleExceptionModel(Id, Version, ServerId)
            {
                ActiveDate = ActiveDate
            };

            foreach (var timeslot in Timeslots)
            {
                clone.Timeslots.Add((TimeslotModel)timeslot.Clone());
            }

            return clone;
        }

        /// <summary>
        /// True only when the dates match ignoring time of day and at least one timeslot exists; an
        /// empty or null collection gives false.
        /// </summary>
        public bool IsActiveAt(DateTime date)
        {
            return ActiveDate.Date == date.Date && (Timeslots?.Any() ?? false);
        }
    }
}
