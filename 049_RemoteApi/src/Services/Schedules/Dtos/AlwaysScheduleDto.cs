using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// A schedule that is always on.
    /// </summary>
    [DataContract]
    public class AlwaysScheduleDto : ScheduleDto
    {
        public AlwaysScheduleDto(int id, string name, TimeSlotTypeDto timeSlotType, IReadOnlyList<TimeSlotDto> timeSlots, bool isInUse)
            : base(id, name, timeSlotType, timeSlots, isInUse)
        {
        }
    }
}
