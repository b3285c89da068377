/*
 * Eight pan-tilt directions: four straight and four diagonal.
 */
namespace Telvonex.Net.Vapix.Ptz
{
    public enum PtzDirection
    {
        Up,

        Down,

        Left,

        Right,

        UpLeft,

        Upright,

        DownLeft,

        Downright
    }
}
