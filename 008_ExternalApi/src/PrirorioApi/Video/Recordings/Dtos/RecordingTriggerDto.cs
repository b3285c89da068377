/*
 * Records what started a recording, numbered from MotionDetection = 1.
 */
namespace ExternalApi.PrirorioApi.Video.Recordings.Dtos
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
