/*
 * A time slot bounded by a start and end date, held as settable strings, on top of the base time
 * ranges.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class DayTimeSlotDto : TimeSlotDto
    {
        public DayTimeSlotDto(string startDate, string endDate, IList<TimeRangeDto> timeRangesDto) : base(timeRangesDto)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
