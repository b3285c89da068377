/*
 * Start and stop times handed to GetRecordingsAsync as plain strings; this type parses and checks
 * no format.
 */
namespace Telvonex.PrirorioApi.Video.Recordings.Dtos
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
