/*
 * One weekday with a start and end time, all as strings, fixed at construction and used by the Old
 * ScheduleDto.
 */
namespace ExternalApi.AcsApi.Services.Schedules.Dtos.Old
{
    public class TimeSlotDto
    {
        public TimeSlotDto(string weekday, string startTime, string endTime)
        {
            Weekday = weekday;
            StartTime = startTime;
            EndTime = endTime;
        }

        public string Weekday { get; }
        public string StartTime { get; }
        public string EndTime { get; }

    }
}
