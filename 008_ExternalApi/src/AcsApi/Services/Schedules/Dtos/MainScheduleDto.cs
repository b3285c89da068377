/*
 * A ScheduleDto fixed to ScheduleTypeDto.Main that also holds a list of strings in Overrides,
 * mirroring MainSchedules on OverrideScheduleDto.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class MainScheduleDto : ScheduleDto
    {
        public MainScheduleDto(string id, string name, TimeSlotTypeDto timeSlotType, IList<TimeSlotDto> timeSlots, IList<string> overrides) : base(id, name, ScheduleTypeDto.Main, timeSlotType, timeSlots)
        {
            Overrides = overrides;
        }  
        
        public IList<string> Overrides { get; }
    }
}
