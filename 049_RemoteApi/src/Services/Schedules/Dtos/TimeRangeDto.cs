using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// A range of the day within a time slot. Id 0 is a range not stored yet.
    /// </summary>
    [DataContract]
    public class TimeRangeDto
    {
        public TimeRangeDto(int id, TimeSpan startTime, TimeSpan endTime)
        {
            Id = id;
            StartTime = startTime;
            EndTime = endTime;
        }

        [DataMember]
        public int Id { get; private set; }

        [DataMember]
        public TimeSpan StartTime { get; private set; }

        [DataMember]
        public TimeSpan EndTime { get; private set; }
    }
}
