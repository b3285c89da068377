/*
 * Base for event arguments that name the render surface an event belongs to; the ID is set once in
 * the constructor.
 */
using System;

namespace Telvonex.MediaEngine
{
    public class RenderSurfaceIDEventArgs : EventArgs
    {
        public RenderSurfaceIDEventArgs(RenderSurfaceID id)
        {
            RenderSurfaceID = id;
        }

        public RenderSurfaceID RenderSurfaceID { get; private set; }
    }
}
