/*
 * Start and stop times kept as strings. The constructor neither parses them nor checks their
 * order.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
{
    public class IntervalDto
    {
        public IntervalDto(string startTime, string stopTime)
        {
            StartTime = startTime;
            StopTime = stopTime;
        }

        public string StartTime { get; }
        public string StopTime { get; }
    }
}
