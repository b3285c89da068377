/*
 * Abstract base holding the time ranges that DayTimeSlotDto and WeekTimeSlotDto extend with dates
 * or a weekday.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public abstract class TimeSlotDto
    {
        protected TimeSlotDto(IList<TimeRangeDto> timeRanges)
        {
            TimeRanges = timeRanges;
        }

        public IList<TimeRangeDto> TimeRanges { get; }
    }
}
