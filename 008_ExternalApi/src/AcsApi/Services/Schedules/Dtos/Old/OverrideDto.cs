/*
 * Pairs an active date string with a List of OverrideTimeSlotDto entries, each a start and end
 * time string.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos.Old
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
