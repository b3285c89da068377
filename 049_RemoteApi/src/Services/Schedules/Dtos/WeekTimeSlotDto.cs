using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// A time slot that repeats on one weekday.
    /// </summary>
    [DataContract]
    public class WeekTimeSlotDto : TimeSlotDto
    {
        public WeekTimeSlotDto(int id, DayOfWeek dayOfWeek, IReadOnlyList<TimeRangeDto> timeRanges)
            : base(id, timeRanges)
        {
            DayOfWeek = dayOfWeek;
        }

        [DataMember]
        public DayOfWeek DayOfWeek { get; private set; }
    }
}
