/*
 * Four pan and tilt directions; Left is 0, the default value.
 */
namespace ExternalApi.AcsApi.Video.Ptz.Dtos
{
    public enum DirectionDto
    {
        Left,
        Right,
        Up,
        Down
    }
}
