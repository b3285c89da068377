/*
 * One override slot as a start and end time, both kept as unparsed strings.
 */
namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class OverrideTimeSlotDto
    {
        public OverrideTimeSlotDto(string startTime, string endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public string StartTime { get; }
        public string EndTime { get; }
    }
}
