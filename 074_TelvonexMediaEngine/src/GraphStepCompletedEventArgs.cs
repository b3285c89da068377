/*
 * Reports for one render surface whether a frame step finished or was canceled, as forwarded by
 * StreamController.
 */
namespace Telvonex.MediaEngine
{
    public class GraphStepCompletedEventArgs : RenderSurfaceIDEventArgs
    {
        public GraphStepCompletedEventArgs(RenderSurfaceID id, bool canceled) : base(id)
        {
            this.canceled = canceled;
        }

        public bool IsCanceled => canceled;

        bool canceled;
    }
}
