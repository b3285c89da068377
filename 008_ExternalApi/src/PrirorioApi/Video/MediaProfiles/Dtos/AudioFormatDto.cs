/*
 * Audio codec of a recording. None is the first value and is numbered 1.
 */
namespace ExternalApi.PrirorioApi.Video.MediaProfiles.Dtos
{
    public enum AudioFormatDto
    {
        None = 1,
        G711,
        G726,
        Aac
    }
}
