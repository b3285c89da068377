/*
 * A concrete schedule with its id, name, type, weekday time slots and overrides, all set once in
 * the constructor. Here TimeSlotDto and ScheduleIdDto resolve to the Old types in this namespace,
 * not the ones outside it.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos.Old
{
    public class ScheduleDto
    {
        public ScheduleDto(ScheduleIdDto scheduleIdDto, string name, ScheduleTypeDto scheduleType, List<TimeSlotDto> timeSlots, List<OverrideDto> overrides)
        {
            ScheduleId = scheduleIdDto;
            Name = name;
            ScheduleType = scheduleType;
            TimeSlots = timeSlots;
            Overrides = overrides;
        }

        public ScheduleIdDto ScheduleId { get; }
        public string Name { get; }
        public ScheduleTypeDto ScheduleType { get; }
        public List<TimeSlotDto> TimeSlots { get; }
        public List<OverrideDto> Overrides { get; }
    }
}
