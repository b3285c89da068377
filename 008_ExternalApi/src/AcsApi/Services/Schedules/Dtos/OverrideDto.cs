/*
 * Groups the override time slots for one active date, kept as a string; the list reference is
 * stored exactly as passed in.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class OverrideDto
    {
        public OverrideDto(string activeDate, List<OverrideTimeSlotDto> timeSlots)
        {
            ActiveDate = activeDate;
            TimeSlots = timeSlots;
        }

        public string ActiveDate { get; }
        public List<OverrideTimeSlotDto> TimeSlots { get; }
    }
}
