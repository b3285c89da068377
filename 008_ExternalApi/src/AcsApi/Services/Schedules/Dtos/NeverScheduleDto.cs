/*
 * A ScheduleDto fixed to ScheduleTypeDto.Never; like AlwaysScheduleDto, it only passes its
 * arguments to the base.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class NeverScheduleDto : ScheduleDto
    {
        public NeverScheduleDto(string id, string name, TimeSlotTypeDto timeSlotType, IList<TimeSlotDto> timeSlots) : base(id, name, ScheduleTypeDto.Never, timeSlotType, timeSlots)
        {
        }
    }
}
