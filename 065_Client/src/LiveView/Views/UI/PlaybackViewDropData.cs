/*
 * Drag payload wrapping the layout item taken from playback; it is set once at construction.
 */
using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.UI
{
    public class PlaybackViewDropData : IViewDropData
    {
        public PlaybackViewDropData(LayoutItem layoutItem)
        {
            this.LayoutItem = layoutItem;
        }

        public LayoutItem LayoutItem { get; private set; }
    }
}
