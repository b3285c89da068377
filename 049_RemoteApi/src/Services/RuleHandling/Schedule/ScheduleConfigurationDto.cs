/*
 * Describes a named schedule: its timeslots, how they recur, what kind of schedule it is, whether
 * it is in use, and dated override schedules that replace it on particular days. The serialized
 * state sits in private fields, except OverrideSchedules, which is an auto-property. The four
 * public constructors differ only in which of these values they set. Each of them starts
 * OverrideSchedules as a new empty list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.RuleHandling.Schedule
{
    [DataContract]
    public class ScheduleConfigurationDto : DBDto
    {
        /// <summary>
        /// Only these fields and OverrideSchedules are serialized, so a new field needs its own
        /// [DataMember] to travel.
        /// </summary>
        [DataMember]
        private string name;
        [DataMember]
        private IList<TimeslotDto> timeslots;
        [DataMember]
        private RecurrenceTypeDto recurrenceType;
        [DataMember]
        private ScheduleTypeDto scheduleType;
        [DataMember]
        private bool isInUse;

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Needed here since it is set in DtoVoConverter")]
        [DataMember]
        public IList<OverrideScheduleDto> OverrideSchedules { get; set; }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public IList<TimeslotDto> Timeslots
        {
            get { return timeslots; }
            set { timeslots = value; }
        }

        public RecurrenceTypeDto RecurrenceType
        {
            get { return recurrenceType; }
            set { recurrenceType = value; }
        }

        public ScheduleTypeDto ScheduleType
        {
            get { return scheduleType; }
            set { scheduleType = value; }
        }

        public bool IsInUse
        {
            get { return isInUse; }
            set { isInUse = value; }
        }

        /// <summary>
        /// Name stays null, and RecurrenceType and ScheduleType stay at their enum defaults. Both
        /// lists start empty.
        /// </summary>
        public ScheduleConfigurationDto(int? id, int? version)
            : base(id, version)
        {
            Timeslots = new List<TimeslotDto>();
            OverrideSchedules = new List<OverrideScheduleDto>();
        }

        public ScheduleConfigurationDto(int? id, int? version, string name, RecurrenceTypeDto recurrenceType)
            : base(id, version)
        {
            Name = name;
            Timeslots = new List<TimeslotDto>();
            RecurrenceType = recurrenceType;
            OverrideSchedules = new List<OverrideScheduleDto>();
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so later changes to it show here, and
        /// a null argument leaves Timeslots null.
        /// </summary>
        public ScheduleConfigurationDto(int? id, int? version, string name, IList<TimeslotDto> timeslots, RecurrenceTypeDto recurrenceType)
            : base(id, version)
        {
            Name = name;
            Timeslots = timeslots;
            RecurrenceType = recurrenceType;
            OverrideSchedules = new List<OverrideScheduleDto>();
        }

        /// <summary>
        /// The only constructor that sets ScheduleType; the others leave its default value.
        /// </summary>
        public ScheduleConfigurationDto(int? id, int? version, string name, IList<TimeslotDto> timeslots, RecurrenceTypeDto recurrenceType, ScheduleTypeDto scheduleType)
            : base(id, version)
        {
            Name = name;
            Timeslots = timeslots;
            RecurrenceType = recurrenceType;
            ScheduleType = scheduleType;
            OverrideSchedules = new List<OverrideScheduleDto>();
        }

        /// <summary>
        /// Sets nothing, so both lists and the name stay null; it can only be called inside this
        /// class.
        /// </summary>
        private ScheduleConfigurationDto()
        {}
    }

}
