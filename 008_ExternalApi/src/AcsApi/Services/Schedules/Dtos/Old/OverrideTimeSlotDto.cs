/*
 * A start and end time held as strings, fixed at construction and listed inside an OverrideDto.
 */
namespace ExternalApi.AcsApi.Services.Schedules.Dtos.Old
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
