/*
 * Declares per-render-surface zoom history: record a step, read it, clear it, record a zoom-out,
 * test whether any step exists, and raise an event when the zoomed-in state changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telvonex.MediaEngine;

namespace Client.Common.UI.Controls.LiveView
{
    /// <summary>
    /// Service for dealing with cached zoom-settings shared across LiveView ViewModels
    /// </summary>
    public interface IStoredZoomService
    {
        /// <summary>
        /// Carries the surface id and whether that surface is now zoomed in.
        /// </summary>
        event EventHandler<ZoomEventArgs> ZoomedInChanged;
        void RegisterZoom(RenderSurfaceID id, Point center, Size size, double? zoomLevel);
        void Clear(RenderSurfaceID id);
        bool HasZoomedIn(RenderSurfaceID id);
        IList<StoredZoom> GetStoredZoom(RenderSurfaceID id);
        void RegisterZoomOut(RenderSurfaceID id);
    }
}
