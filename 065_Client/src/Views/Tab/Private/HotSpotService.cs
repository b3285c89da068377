/*
 * Relays hotspot updates and stopped live view actions to subscribers by raising one event per
 * call. It keeps no state of its own, its handlers run synchronously on the caller's thread, and a
 * call with no subscribers does nothing. As a single instance, it lets every publisher and
 * listener share the same two events.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Client.Common;
using Client.Views.Data;

namespace Client.Views.Tab.Private
{
    [SingleInstance]
    internal class HotSpotService : IHotSpotService
    {
        public event EventHandler<HotSpotEventArgs> HotspotUpdated;

        public event EventHandler<LiveViewActionStoppedEventArgs> HotspotLiveViewActionStopped;

        public void UpdateHotspot(LayoutItem layoutItem, HotspotSource hotspotSource, ViewId parentViewId = null, bool isPlaybackMode = false,
            string liveViewActionId = null, bool isRestoredAction = false)
        {
            HotspotUpdated?.Invoke(this, new HotSpotEventArgs(layoutItem, hotspotSource, parentViewId, isPlaybackMode,
                liveViewActionId, isRestoredAction));
        }

        public void NotifyLiveViewActionStopped(string liveViewActionId, ServerId serverId)
        {
            HotspotLiveViewActionStopped?.Invoke(this, new LiveViewActionStoppedEventArgs(liveViewActionId, serverId));
        }
    }
}
