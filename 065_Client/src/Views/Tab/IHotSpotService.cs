using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Views.Data;

namespace Client.Views.Tab;

/// <summary>
/// Indicates how a hotspot update was triggered.
/// </summary>
public enum HotspotSource
{
    /// <summary>User manually clicked on a camera to set it as the hotspot.</summary>
    ManualClick,
    /// <summary>Hotspot updated by a live view action.</summary>
    LiveAction,
    /// <summary>User pressed a hotspot hotkey.</summary>
    Hotkey
}

/// <summary>
/// Service for coordinating hotspot functionality.
/// </summary>
public interface IHotSpotService
{
    /// <summary>
    /// Raised when the hotspot is updated.
    /// </summary>
    event EventHandler<HotSpotEventArgs> HotspotUpdated;
    
    /// <summary>
    /// Raised when a live view action that was in the hotspot is stopped.
    /// </summary>
    event EventHandler<LiveViewActionStoppedEventArgs> HotspotLiveViewActionStopped;

    /// <summary>
    /// Updates the hotspot for a specific layout item.
    /// </summary>
    /// <param name="layoutItem">The layout item to set as hotspot.</param>
    /// <param name="hotspotSource">The source of the hotspot update.</param>
    /// <param name="parentViewId">The parent view where the camera is located.</param>
    /// <param name="isPlaybackMode">Whether playback mode is active.</param>
    /// <param name="liveViewActionId">The ID of the live view action being applied.</param>
    /// <param name="isRestoredAction">Whether this is a restored action.</param>
    void UpdateHotspot(LayoutItem layoutItem, HotspotSource hotspotSource, ViewId parentViewId = null, bool isPlaybackMode = false, string liveViewActionId = null, bool isRestoredAction = false);
    
    /// <summary>
    /// Notifies the hotspot service that a live view action is being stopped.
    /// </summary>
    /// <param name="liveViewActionId">The ID of the live view action being stopped.</param>
    /// <param name="serverId">The server the action belongs to.</param>
    void NotifyLiveViewActionStopped(string liveViewActionId, ServerId serverId);
}
