/*
 * Returns a list of schedules with a flag telling whether the list includes the last one; the
 * constructor's rangedSchedules becomes Schedules.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class GetSchedulesResponseDto
    {
        public GetSchedulesResponseDto(IList<ScheduleDto> rangedSchedules, bool containsLastSchedule)
        {
            Schedules = rangedSchedules;
            ContainsLastSchedule = containsLastSchedule;
        }

        public IList<ScheduleDto> Schedules { get; }

        public bool ContainsLastSchedule { get; }
    }
}
