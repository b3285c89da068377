using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// The time ranges of a schedule on one weekday or date range (by subclass). Id 0 is a slot not stored yet.
    /// </summary>
    [DataContract]
    [KnownType(typeof(WeekTimeSlotDto))]
    [KnownType(typeof(DayTimeSlotDto))]
    public abstract class TimeSlotDto
    {
        protected TimeSlotDto(int id, IReadOnlyList<TimeRangeDto> timeRanges)
        {
            Id = id;
            TimeRanges = timeRanges;
        }

        [DataMember]
        public int Id { get; private set; }

        [DataMember]
        public IReadOnlyList<TimeRangeDto> TimeRanges { get; private set; }
    }
}
