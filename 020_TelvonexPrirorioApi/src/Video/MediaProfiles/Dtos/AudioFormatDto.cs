/*
 * Audio format values numbered 1 to 4, None included, so 0 matches no member.
 */
namespace Telvonex.PrirorioApi.Video.MediaProfiles.Dtos
{
    public enum AudioFormatDto
    {
        None = 1,
        G711 = 2,
        G726 = 3,
        Aac = 4
    }
}
