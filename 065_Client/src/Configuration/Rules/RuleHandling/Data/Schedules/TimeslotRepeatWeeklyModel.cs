/*
 * A timeslot tied to one day of the week, kept in the dayOfWeek field and exposed as Weekday.
 */
using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Rules.RuleHandling.Data.Schedules
{
	public class TimeslotRepeatWeeklyModel : TimeslotModel
	{
		private DayOfWeek dayOfWeek;

		public TimeslotRepeatWeeklyModel()
		{
		}

		public TimeslotRepeatWeeklyModel(int? id, int? version, ServerId serverId, int hour, int minute, int second, DayOfWeek dayOfWeek, long duration) : base(id, version, serverId, hour, minute, second, duration)
		{
			this.dayOfWeek = dayOfWeek;
		}

		public DayOfWeek Weekday
		{
			get => dayOfWeek;
			set =>  dayOfWeek = value;
		}

		public override object Clone()
		{
			// Weekday is passed along with the inherited values, so a clone keeps the same day as
			// its source.
			return new TimeslotRepeatWeeklyModel(Id, Version, ServerId, Hour, Minute, Second, Weekday, Duration);
		}
	}
}
