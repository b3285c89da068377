/*
 * Base for the Always, Main, Never and Override schedules, whose constructors each fix Type while
 * callers pass the rest. TimeSlots alone has a public setter, so it can be replaced after
 * construction while the other members cannot.
 */
using System;
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public abstract class ScheduleDto
    {
        protected ScheduleDto(string id, string name, ScheduleTypeDto scheduleType, TimeSlotTypeDto timeSlotType, IList<TimeSlotDto> timeSlots)
        {
            Id = id;
            Name = name;
            Type = scheduleType;
            TimeSlotType = timeSlotType;
            TimeSlots = timeSlots;
        }

        public string Id { get; }
        public string Name { get; }
        public ScheduleTypeDto Type { get; }
        public TimeSlotTypeDto TimeSlotType { get; }
        public IList<TimeSlotDto> TimeSlots { get; set; }
    }
}
