/*
 * Signals end of media for one render surface; it carries only the surface ID.
 */
namespace Telvonex.MediaEngine
{
    public class MediaEndedEventArgs : RenderSurfaceIDEventArgs
    {
        public MediaEndedEventArgs(RenderSurfaceID id) : base(id)
        {
        }
    }
}
