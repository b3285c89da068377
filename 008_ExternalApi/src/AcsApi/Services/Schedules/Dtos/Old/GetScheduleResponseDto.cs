/*
 * Unpacks a RangedEntities of schedules into a plain list and a last-item flag.
 */
using System.Collections.Generic;
using ExternalApi.AcsApi.Common.Range.Dtos;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos.Old
{
    public class GetScheduleResponseDto
    {
        /// <summary>
        /// Inside this namespace, ScheduleDto resolves to the Old one; a null rangedSchedules
        /// throws NullReferenceException here.
        /// </summary>
        public GetScheduleResponseDto(RangedEntities<ScheduleDto> rangedSchedules)
        {
            Schedules = rangedSchedules.List;
            ContainsLastSchedule = rangedSchedules.ContainsLast;
        }

        public IList<ScheduleDto> Schedules { get; }

        public bool ContainsLastSchedule { get; }
    }
}
