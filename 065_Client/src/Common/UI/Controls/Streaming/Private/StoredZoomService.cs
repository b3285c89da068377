/*
 * Keeps a lock-guarded history of zoom steps for each render surface. It raises ZoomedInChanged
 * when a surface crosses between zoomed in, meaning a level above 1, and not zoomed in.
 * RegisterZoom appends a step and decides whether to raise the event. RegisterZoomOut clears a
 * surface's history and reports it as zoomed out. HasZoomedIn, GetStoredZoom and Clear read or
 * drop that history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Telvonex.MediaEngine.Services.Rendering;

namespace Client.Common.UI.Controls.Streaming.Private
{
    [SingleInstance]
    internal class StoredZoomService : IStoredZoomService
    {
        /// <summary>
        /// A surface gets a key on its first RegisterZoom and keeps it until Clear or
        /// RegisterZoomOut removes it.
        /// </summary>
        private readonly IDictionary<RenderSurfaceId, IList<StoredZoom>> cachedZooms = new Dictionary<RenderSurfaceId, IList<StoredZoom>>();

        public event EventHandler<ZoomEventArgs> ZoomedInChanged;

        public void RegisterZoom(RenderSurfaceId id, Point center, Size size, double? zoomLevel)
        {
            if (id == null)
            {
                return;
            }

            StoredZoom cachedZoom;
            IList<StoredZoom> cached;

            lock (cachedZooms)
            {
                if (!cachedZooms.ContainsKey(id))
                {
                    cached = new List<StoredZoom>();
                    cachedZooms.Add(id, cached);
                }
                else
                {
                    cached = cachedZooms[id];
                }

                // The center is stored relative to the surface size, so a center of (200, 150) on
                // a 400 by 300 surface is kept as (0.5, 0.5). A zero width or height gives
                // infinite or NaN coordinates, since this is double division.
                Point relativeCenter = new Point(center.X / size.Width, center.Y / size.Height);
                // This is read before the new step is added, so it is the last earlier step that
                // has a known level.
                cachedZoom = cached.LastOrDefault(z => z.ZoomLevel.HasValue);

                cached.Add(new StoredZoom(relativeCenter, zoomLevel));
                // Steps without a level are stored but never raise the event.
                if (!zoomLevel.HasValue)
                {
                    return;
                }
            }

            // The first known level for a surface raises the event, with true when that level is
            // above 1. After that only a crossing raises it. A level of 1 followed by 2 raises
            // true, 2 followed by 0.5 raises false, and 2 followed by 3 raises nothing.
            if (cachedZoom == null)
            {
                ZoomedInChanged?.Invoke(this, new ZoomEventArgs(id, zoomLevel > 1 && zoomLevel.HasValue));
                return;
            }
            if (cachedZoom.ZoomLevel <= 1 && cachedZoom.ZoomLevel.HasValue && zoomLevel > 1 && zoomLevel.HasValue)
            {
                ZoomedInChanged?.Invoke(this, new ZoomEventArgs(id, true));
            }
            else if (cachedZoom.ZoomLevel > 1 && cachedZoom.ZoomLevel.HasValue && zoomLevel <= 1 && zoomLevel.HasValue)
            {
                ZoomedInChanged?.Invoke(this, new ZoomEventArgs(id, false));
            }
        }

        public void RegisterZoomOut(RenderSurfaceId id)
        {
            if (id == null)
            {
                return;
            }

            // The event is raised only if the surface had stored steps, even if none of them has a
            // level.
            bool eventNeedsToBeRaised = GetStoredZoom(id).Any();
            Clear(id);

            if (eventNeedsToBeRaised)
            {
                ZoomedInChanged?.Invoke(this, new ZoomEventArgs(id, false));
            }
        }

        /// <summary>
        /// True as soon as any step is stored for the surface, whatever its level, including 1 or
        /// no level.
        /// </summary>
        public bool HasZoomedIn(RenderSurfaceId id)
        {
            if (id == null)
            {
                return false;
            }

            lock (cachedZooms)
            {
                return cachedZooms.ContainsKey(id);
            }
        }

        public IList<StoredZoom> GetStoredZoom(RenderSurfaceId id)
        {
            if (id == null)
            {
                return new List<StoredZoom>();
            }

            lock (cachedZooms)
            {
                return cachedZooms.ContainsKey(id) ? cachedZooms[id] : new List<StoredZoom>();
            }
        }

        public void Clear(RenderSurfaceId id)
        {
            if (id == null)
            {
                return;
            }

            lock (cachedZooms)
            {
                if (cachedZooms.ContainsKey(id))
                {
                    cachedZooms.Remove(id);
                }
            }
        }
    }
}
