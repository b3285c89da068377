/*
 * Lists the ways a dewarped camera can be mounted, with NotApplicable as the zero default.
 */
namespace Telvonex.MediaEngine.Dewarp.Data
{
public enum TiltOrientation
{
    NotApplicable = 0,
    Ceiling = 1,
    Desk = 2,
    Wall = 3,
}
}
