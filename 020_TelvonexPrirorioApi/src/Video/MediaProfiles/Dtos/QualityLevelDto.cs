/*
 * Quality levels High, Medium and Low numbered 1 to 3; the default 0 matches no member.
 */
namespace Telvonex.PrirorioApi.Video.MediaProfiles.Dtos
{
    public enum QualityLevelDto
    {
        High = 1,
        Medium = 2,
        Low = 3,
    }
}
