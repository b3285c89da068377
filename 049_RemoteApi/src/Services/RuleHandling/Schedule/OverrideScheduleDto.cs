/*
 * Holds one dated exception to a schedule: on ActiveDate its own list of daily timeslots applies
 * instead of the parent's. Id and version come from DBDto.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.RuleHandling.Schedule
{
    /// <summary>
    /// A schedule configuration used to override the parent schedule at <see cref="ActiveDate"/>
    /// </summary>
    [DataContract]
    public class OverrideScheduleDto : DBDto
    {
        public OverrideScheduleDto(int? id, int? version)
            : base(id, version)
        {
            // The list starts empty rather than null, so callers can add timeslots straight after
            // construction.
            Timeslots = new List<TimeslotDailyDto>();
        }

        [DataMember]
        public DateTime ActiveDate { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Needed here since it is set in DtoVoConverter")]
        [DataMember]
        public IList<TimeslotDailyDto> Timeslots { get; set; }
    }
}
