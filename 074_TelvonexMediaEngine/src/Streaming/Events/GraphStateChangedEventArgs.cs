/*
 * Event data giving the render surface id and the filter graph state it changed to.
 */
namespace Telvonex.MediaEngine.Streaming.Events
{
    using Telvonex.MediaEngine.Services.Rendering;
    using Telvonex.MediaEngine.Streaming.Data;

    public class GraphStateChangedEventArgs : RenderSurfaceIdEventArgs
    {
        public GraphStateChangedEventArgs(RenderSurfaceId id, FilterGraphState state) 
            : base(id)
        {
            this.State = state;
        }

        public FilterGraphState State { get; }
    }
}
