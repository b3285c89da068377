#nullable enable
using System;
using System.Collections.Generic;
using Client.Common.Cameras.Data;

namespace Client.Views.Tab.Playback;

/// <summary>
/// Event arguments for aggregated timeline camera selection event.
/// </summary>
public class CameraSelectionEventArgs : EventArgs
{
    public CameraSelectionEventArgs(Guid tabId, IEnumerable<CameraModel> cameras)
    {
        TabId = tabId;
        Cameras = cameras;
    }

    public Guid TabId { get; }

    /// <summary>
    /// Stored as passed and not copied, so a lazy sequence is re-evaluated on each enumeration.
    /// </summary>
    public IEnumerable<CameraModel> Cameras { get; }
}
