using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// A schedule that is never on.
    /// </summary>
    [DataContract]
    public class NeverScheduleDto : ScheduleDto
    {
        public NeverScheduleDto(int id, string name, TimeSlotTypeDto timeSlotType, IReadOnlyList<TimeSlotDto> timeSlots, bool isInUse)
            : base(id, name, timeSlotType, timeSlots, isInUse)
        {
        }
    }
}
