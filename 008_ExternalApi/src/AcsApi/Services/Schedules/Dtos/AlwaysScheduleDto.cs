/*
 * A ScheduleDto whose Type is always ScheduleTypeDto.Always; it adds no members of its own.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class AlwaysScheduleDto : ScheduleDto
    {
        public AlwaysScheduleDto(string id, string name, TimeSlotTypeDto timeSlotType, IList<TimeSlotDto> timeSlots) : base(id, name, ScheduleTypeDto.Always, timeSlotType, timeSlots) { }
    }
}
