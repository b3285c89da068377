/*
 * Event data for a hotspot action: the layout item, where the hotspot came from, the parent view
 * id, whether playback mode applies, an action id and whether the action was restored, all fixed
 * at construction and read-only afterwards.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Views.Data;

namespace Client.Views.Tab
{
    public class HotSpotEventArgs : EventArgs
    {
        public HotSpotEventArgs(LayoutItem item, HotspotSource hotspotSource, ViewId parentViewId, bool isPlaybackMode, string actionId, bool isRestoredAction = false)
        {
            LayoutItem = item;
            ParentViewId = parentViewId;
            IsPlaybackMode = isPlaybackMode;
            ActionId = actionId;
            HotspotSource = hotspotSource;
            IsRestoredAction = isRestoredAction;
        }

        public LayoutItem LayoutItem { get; }

        public ViewId ParentViewId { get; }

        public bool IsPlaybackMode { get; }

        public string ActionId { get; }
        
        public HotspotSource HotspotSource { get; }

        public bool IsRestoredAction { get; }
    }
}
