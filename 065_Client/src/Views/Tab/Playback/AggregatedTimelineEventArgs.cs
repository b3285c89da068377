#nullable enable
using System;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Tab.Playback;

/// <summary>
/// Provides data for aggregated timeline events of a tab.
/// </summary>
public class AggregatedTimelineEventArgs : TimelineEventArgs
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="tabId">The tab identifier.</param>
    /// <param name="e">The associated <see cref="TimelineEventArgs"/>.</param>
    /// <param name="forceReconnection">Whether to force a reconnection.</param>
    public AggregatedTimelineEventArgs(Guid tabId, TimelineEventArgs e, bool forceReconnection = false)
        : base(e.Camera, e.Recordings, e.Events, e.TriggerPosition, forceReconnection)
    {
        // Camera, recordings, events and trigger position are copied from e. The reconnection flag
        // comes from the parameter, not from e.
        TabId = tabId;
    }

    /// <summary>
    /// Gets the tab identifier.
    /// </summary>
    public Guid TabId { get; }
}
