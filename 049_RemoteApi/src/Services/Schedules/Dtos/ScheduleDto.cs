using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// A schedule of a server; the subclass tells its kind (main, override, always, never, server internal).
    /// Id 0 is a schedule not stored yet.
    /// </summary>
    [DataContract]
    [KnownType(typeof(MainScheduleDto))]
    [KnownType(typeof(OverrideScheduleDto))]
    [KnownType(typeof(AlwaysScheduleDto))]
    [KnownType(typeof(NeverScheduleDto))]
    [KnownType(typeof(ServerInternalScheduleDto))]
    public abstract class ScheduleDto : Dto
    {
        protected ScheduleDto(int id, string name, TimeSlotTypeDto timeSlotType, IReadOnlyList<TimeSlotDto> timeSlots, bool isInUse)
        {
            Id = id;
            Name = name;
            TimeSlotType = timeSlotType;
            TimeSlots = timeSlots;
            IsInUse = isInUse;
        }

        [DataMember]
        public int Id { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public TimeSlotTypeDto TimeSlotType { get; private set; }

        [DataMember]
        public IReadOnlyList<TimeSlotDto> TimeSlots { get; private set; }

        /// <summary>
        /// True while a rule uses the schedule.
        /// </summary>
        [DataMember]
        public bool IsInUse { get; private set; }
    }
}
