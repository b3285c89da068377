/*
 * Event data carrying only the id of the render surface an event concerns.
 */
namespace Telvonex.MediaEngine.Services.Rendering
{
    using System;

    public class RenderSurfaceIdEventArgs : EventArgs
    {
        public RenderSurfaceIdEventArgs(RenderSurfaceId id)
        {
            this.RenderSurfaceId = id;
        }

        public RenderSurfaceId RenderSurfaceId { get; private set; }
    }
}
