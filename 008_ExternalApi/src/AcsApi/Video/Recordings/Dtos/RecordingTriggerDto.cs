/*
 * What started a recording, numbered from 1; Rule is 5, 0 unnamed.
 */
namespace ExternalApi.AcsApi.Video.Recordings.Dtos
{
    public enum RecordingTriggerDto
    {
        MotionDetection = 1,
        Manual,
        Continuous,
        Failover,
        Rule
    }
}
