using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// An override schedule, with the main schedules it is linked to.
    /// </summary>
    [DataContract]
    public class OverrideScheduleDto : ScheduleDto
    {
        public OverrideScheduleDto(int id, string name, TimeSlotTypeDto timeSlotType, IReadOnlyList<TimeSlotDto> timeSlots, bool isInUse, IReadOnlyList<MainScheduleDto> mainSchedules)
            : base(id, name, timeSlotType, timeSlots, isInUse)
        {
            MainSchedules = mainSchedules;
        }

        [DataMember]
        public IReadOnlyList<MainScheduleDto> MainSchedules { get; private set; }
    }
}
