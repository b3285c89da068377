/*
 * Camera mounting orientations; NotApplicable is 0, the default value.
 */
namespace ExternalApi.AcsApi.Video.Cameras.Dtos
{
    public enum TiltOrientationDto
    {
        NotApplicable,
        Ceiling,
        Desk,
        Wall
    }
}
