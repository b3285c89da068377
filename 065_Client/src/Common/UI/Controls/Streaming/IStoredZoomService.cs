using System;
using System.Collections.Generic;
using System.Windows;
using Telvonex.MediaEngine.Services.Rendering;

namespace Client.Common.UI.Controls.Streaming
{
    /// <summary>
    /// Zoom history per render surface (the streaming generation, keyed by RenderSurfaceId).
    /// </summary>
    public interface IStoredZoomService
    {
        event EventHandler<ZoomEventArgs> ZoomedInChanged;

        void RegisterZoom(RenderSurfaceId id, Point center, Size size, double? zoomLevel);

        void Clear(RenderSurfaceId id);

        bool HasZoomedIn(RenderSurfaceId id);

        IList<StoredZoom> GetStoredZoom(RenderSurfaceId id);

        void RegisterZoomOut(RenderSurfaceId id);
    }
}
