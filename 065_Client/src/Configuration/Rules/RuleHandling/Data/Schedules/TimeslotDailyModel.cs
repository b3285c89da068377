/*
 * A daily timeslot that adds nothing to TimeslotModel; Clone builds a new instance from the
 * inherited id, version, server, time of day and duration.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Rules.RuleHandling.Data.Schedules
{
	public class TimeslotDailyModel : TimeslotModel
	{
		public TimeslotDailyModel()
		{
		}

		public TimeslotDailyModel(int? id, int? version, ServerId serverId, int hour, int minute, int second, long duration) : base(id, version, serverId, hour, minute, second, duration)
		{
		}

		public override object Clone()
		{
			return new TimeslotDailyModel(Id, Version, ServerId, Hour, Minute, Second, Duration);
		}
	}
}
