/*
 * Publishes a zoom level per render surface to ZoomStateChanged subscribers through Notify.
 */
using Telvonex.MediaEngine.Services.Rendering;

namespace Client.Common.UI.Controls.Streaming;

public interface IZoomNotificationService
{
    event EventHandler<ZoomEventArgs> ZoomStateChanged;

    void Notify(RenderSurfaceId id, double zoomLevel);
}
