/*
 * Direction for MoveAsync. It starts at 0, so the default is Left.
 */
namespace ExternalApi.PrirorioApi.Video.Ptz.Dtos
{
    public enum DirectionDto
    {
        Left,
        Right,
        Up,
        Down
    }
}
