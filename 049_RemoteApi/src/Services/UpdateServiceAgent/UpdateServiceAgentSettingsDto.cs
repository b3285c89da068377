using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.UpdateServiceAgent
{
    /// <summary>
    /// When the update agent updates on its own: the time of day, the day of the week (a DayOfWeek value) and the
    /// week of the month (0 when every week).
    /// </summary>
    [DataContract]
    public class UpdateServiceAgentSettingsDto
    {
        public UpdateServiceAgentSettingsDto(bool isScheduleEnabled, TimeSpan scheduledTime, int scheduledDayOfWeek, int scheduledWeekOfMonth = 0)
        {
            IsScheduleEnabled = isScheduleEnabled;
            ScheduledTime = scheduledTime;
            ScheduledDayOfWeek = scheduledDayOfWeek;
            ScheduledWeekOfMonth = scheduledWeekOfMonth;
        }

        [DataMember]
        public bool IsScheduleEnabled { get; private set; }

        [DataMember]
        public TimeSpan ScheduledTime { get; private set; }

        [DataMember]
        public int ScheduledDayOfWeek { get; private set; }

        [DataMember]
        public int ScheduledWeekOfMonth { get; private set; }
    }
}
