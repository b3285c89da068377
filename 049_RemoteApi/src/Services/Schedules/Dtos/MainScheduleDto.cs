using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// A main schedule, with the override schedules linked to it.
    /// </summary>
    [DataContract]
    public class MainScheduleDto : ScheduleDto
    {
        public MainScheduleDto(int id, string name, TimeSlotTypeDto timeSlotType, IReadOnlyList<TimeSlotDto> timeSlots, bool isInUse, IReadOnlyList<OverrideScheduleDto> overrideSchedules)
            : base(id, name, timeSlotType, timeSlots, isInUse)
        {
            OverrideSchedules = overrideSchedules;
        }

        [DataMember]
        public IReadOnlyList<OverrideScheduleDto> OverrideSchedules { get; private set; }
    }
}
