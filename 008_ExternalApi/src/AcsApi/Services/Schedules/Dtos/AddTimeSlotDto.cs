/*
 * Holds a weekday, start and end dates as strings, and a list of time ranges; only the two dates
 * can be changed after construction.
 */
using System.Collections.Generic;
using Telvonex.Core.Text;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class AddTimeSlotDto
    {
        public AddTimeSlotDto(string weekday, string startDate, string endDate, IList<TimeRangeDto> timeRanges)
        {
            Weekday = weekday;
            StartDate = startDate;
            EndDate = endDate;
            TimeRanges = timeRanges;
        }

        public string Weekday { get; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public IList<TimeRangeDto> TimeRanges { get; }

        /// <summary>
        /// Joins the ranges with commas, using each TimeRangeDto's own ToString; a null list is
        /// passed on as null, so nothing follows its label.
        /// </summary>
        public override string ToString() => Txt.I($"{nameof(Weekday)}: {Weekday}, {nameof(StartDate)}: {StartDate}, {nameof(EndDate)}: {EndDate}, {nameof(TimeRanges)}: {(TimeRanges != null ? string.Join(", ", TimeRanges) : null)}");
    }
}
