/*
 * Unpacks a ranged set of schedules into a plain list plus a flag saying whether the range
 * included the last schedule; both are fixed at construction.
 */
using ExternalApi.AcsApi.Common.Range.Dtos;

using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class GetScheduleResponseDto
    {
        public GetScheduleResponseDto(RangedEntities<ScheduleDto> rangedSchedules)
        {
            Schedules = rangedSchedules.List;
            ContainsLastSchedule = rangedSchedules.ContainsLast;
        }

        public IList<ScheduleDto> Schedules { get; }
        public bool ContainsLastSchedule { get; }
    }
}
