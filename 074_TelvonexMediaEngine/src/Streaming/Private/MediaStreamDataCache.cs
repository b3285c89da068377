/*
 * Snapshots a bridge's digital zoom state and its destination and source rectangles once, at
 * construction, as read-only values.
 */
namespace Telvonex.MediaEngine.Streaming.Private
{
    internal class MediaStreamDataCache
    {
        public MediaStreamDataCache(MediaEngine_Intermediate_DirectShow.DirectShowBridge directShowBridge)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(directShowBridge);

            // Each getter is read once here; the properties have no setters, so later bridge
            // changes never reach this instance.
            PtzState            = new Data.PtzState(directShowBridge.GetDigitalZoomState());
            DestinationRectangle = directShowBridge.GetDestinationRectangle();
            SourceRectangle      = directShowBridge.GetSourceRectangle();
        }

        public Data.PtzState PtzState { get; }

        public System.Windows.Rect DestinationRectangle { get; }

        public System.Windows.Rect SourceRectangle { get; }
    }
}
