/*
 * A ScheduleDto fixed to ScheduleTypeDto.Override that adds MainSchedules, a list of strings set
 * once in the constructor.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class OverrideScheduleDto : ScheduleDto
    {
        public OverrideScheduleDto(string id, string name, TimeSlotTypeDto timeSlotType, IList<TimeSlotDto> timeSlots, IList<string> mainSchedules) : base(id, name, ScheduleTypeDto.Override, timeSlotType, timeSlots)
        {
            MainSchedules = mainSchedules;
        }

        public IList<string> MainSchedules { get; }
    }
}
