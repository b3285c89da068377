/*
 * Event data marking that media on a given render surface reached its end.
 */
namespace Telvonex.MediaEngine.Streaming.Events
{
    using Telvonex.MediaEngine.Services.Rendering;

    public class MediaEndedEventArgs : RenderSurfaceIdEventArgs
    {
        public MediaEndedEventArgs(RenderSurfaceId id) 
            : base(id)
        {
        }
    }
}
