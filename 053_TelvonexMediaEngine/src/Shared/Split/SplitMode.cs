/*
 * Split layouts for video rendering; Disabled is the default value.
 */
namespace Telvonex.MediaEngine.Shared.Split
{
    public enum SplitMode
    {
        Disabled,
        Left,
        Right,
        Horizontal,
        Vertical
    }
}
