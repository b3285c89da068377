/*
 * Pairs a render surface ID with the player state that StreamController forwards when the native
 * element reports a state change.
 */
namespace Telvonex.MediaEngine
{
    public class GraphStateChangedEventArgs : RenderSurfaceIDEventArgs
    {
        public GraphStateChangedEventArgs(RenderSurfaceID id, VideoPlayerState state) : base(id)
        {
            this.state = state;
        }

        public VideoPlayerState State => state;

        VideoPlayerState state;
    }
}
