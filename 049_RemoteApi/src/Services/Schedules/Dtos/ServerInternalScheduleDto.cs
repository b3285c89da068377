using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// A schedule the server keeps for itself; not edited by users.
    /// </summary>
    [DataContract]
    public class ServerInternalScheduleDto : ScheduleDto
    {
        public ServerInternalScheduleDto(int id, string name, TimeSlotTypeDto timeSlotType, IReadOnlyList<TimeSlotDto> timeSlots, bool isInUse)
            : base(id, name, timeSlotType, timeSlots, isInUse)
        {
        }
    }
}
