/*
 * Mounting orientations; NotApplicable marks the no-dewarp configuration and is refused for
 * defaults.
 */
namespace Telvonex.MediaEngine.Dewarp.Data
{
    public enum TiltOrientation
    {
        NotApplicable,
        Ceiling,
        Desk,
        Wall,
        SceneRelative
    }
}
