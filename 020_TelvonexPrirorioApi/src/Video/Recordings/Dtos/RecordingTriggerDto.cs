/*
 * Recording trigger kinds numbered 1 to 5; an unset 0 matches no member.
 */
namespace Telvonex.PrirorioApi.Video.Recordings.Dtos
{
    public enum RecordingTriggerDto
    {
        MotionDetection = 1,
        Manual = 2,
        Continuous = 3,
        Failover = 4,
        Rule = 5
    }
}
