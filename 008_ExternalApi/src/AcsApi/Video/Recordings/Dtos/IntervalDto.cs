/*
 * Time interval whose start and stop times are kept as unparsed strings.
 */
namespace ExternalApi.AcsApi.Video.Recordings.Dtos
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
