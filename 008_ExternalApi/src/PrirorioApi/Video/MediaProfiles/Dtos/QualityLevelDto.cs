/*
 * Ordered from High = 1 to Low = 3, so the default value 0 names no level.
 */
namespace ExternalApi.PrirorioApi.Video.MediaProfiles.Dtos
{
    public enum QualityLevelDto
    {
        High = 1,
        Medium,
        Low
    }
}
