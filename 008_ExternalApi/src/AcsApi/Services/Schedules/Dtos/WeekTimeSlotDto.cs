/*
 * A time slot tied to a weekday string, on top of the base list of time ranges.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class WeekTimeSlotDto : TimeSlotDto
    {
        public WeekTimeSlotDto(string weekday, IList<TimeRangeDto> timeRangesDto) : base(timeRangesDto)
        {
            Weekday = weekday;
        }

        public string Weekday { get; }
    }
}
