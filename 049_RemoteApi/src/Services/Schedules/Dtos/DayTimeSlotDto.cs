using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// A time slot that covers the days from StartDate to EndDate.
    /// </summary>
    [DataContract]
    public class DayTimeSlotDto : TimeSlotDto
    {
        public DayTimeSlotDto(int id, DateTime startDate, DateTime endDate, IReadOnlyList<TimeRangeDto> timeRanges)
            : base(id, timeRanges)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        [DataMember]
        public DateTime StartDate { get; private set; }

        [DataMember]
        public DateTime EndDate { get; private set; }
    }
}
