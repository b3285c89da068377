/*
 * Quality levels High, Medium, Low numbered 1 to 3; 0 is unnamed.
 */
namespace ExternalApi.AcsApi.Video.MediaProfiles.Dtos
{
    public enum QualityLevelDto
    {
        High = 1,
        Medium,
        Low
    }
}
