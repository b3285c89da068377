/*
 * A daily timeslot. It adds nothing to TimeslotDto and passes every constructor argument straight
 * to it.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Schedule
{
    [DataContract]
    public class TimeslotDailyDto : TimeslotDto
    {
        public TimeslotDailyDto(int? id, int? version, int hour, int minute, int second, string duration)
            : base(id, version, hour, minute, second, duration)
        {}
    }
}
