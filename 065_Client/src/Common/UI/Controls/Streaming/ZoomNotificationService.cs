using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.MediaEngine.Services.Rendering;

namespace Client.Common.UI.Controls.Streaming;

/// <summary>
/// Contains the event args for zoom state changed.
/// </summary>
public class ZoomEventArgs : EventArgs
{
    public ZoomEventArgs(RenderSurfaceId id, double zoomLevel)
    {
        Id = id;
        ZoomLevel = zoomLevel;
    }

    /// <summary>
    /// The stored zoom service's form: whether the surface has become zoomed in.
    /// </summary>
    public ZoomEventArgs(RenderSurfaceId id, bool isZoomedIn)
    {
        Id = id;
        IsZoomedIn = isZoomedIn;
    }

    public bool IsZoomedIn { get; private set; }

    /// <summary>
    /// Id of zoomed render surface.
    /// </summary>
    public RenderSurfaceId Id { get; private set; }

    /// <summary>
    /// Zoom level between 0 and 1 where 1 is max zoomed in.
    /// </summary>
    public double ZoomLevel { get; private set; }
}

/// <summary>
/// Service for publishing changes in the zoom state of a render surface.
/// </summary>
[SingleInstance]
class ZoomNotificationService : IZoomNotificationService
{
    /// <summary>
    /// Every subscriber receives changes for all surfaces and has to filter by Id.
    /// </summary>
    public event EventHandler<ZoomEventArgs> ZoomStateChanged;

    public void Notify(RenderSurfaceId id, double zoomLevel)
    {
        // Raised synchronously on the caller's thread. It does nothing when there are no
        // subscribers.
        ZoomStateChanged?.Invoke(this, new ZoomEventArgs(id, zoomLevel));
    }
}
