/*
 * Event data for a finished frame step on a given render surface, with a flag for whether the step
 * was canceled.
 */
namespace Telvonex.MediaEngine.Streaming.Events
{
    using Telvonex.MediaEngine.Services.Rendering;

    public class FrameStepCompletedEventArgs : RenderSurfaceIdEventArgs
    {
        public FrameStepCompletedEventArgs(RenderSurfaceId id, bool canceled) 
            : base(id)
        {
            this.IsCanceled = canceled;
        }

        public bool IsCanceled { get; }
    }
}
