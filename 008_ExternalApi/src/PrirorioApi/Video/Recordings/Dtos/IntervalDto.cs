/*
 * Start and stop times held as strings. Nothing here checks their format.
 */
namespace ExternalApi.PrirorioApi.Video.Recordings.Dtos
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
