/*
 * Keeps a list of zoom steps for each RenderSurfaceID in one dictionary, and every read and write
 * takes a lock on that dictionary. RegisterZoom adds a step with its center normalized to the
 * surface size. It raises ZoomedInChanged only when the level crosses the threshold of 1 compared
 * with the last step that had a level. The event is raised after the lock is released.
 * RegisterZoomOut drops the whole history and notifies only if some step existed. A null id is
 * ignored, or yields an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Telvonex.MediaEngine;

namespace Client.Common.UI.Controls.LiveView.Private
{
    [SingleInstance]
    internal class StoredZoomService : IStoredZoomService
    {
        public event EventHandler<ZoomEventArgs> ZoomedInChanged;
        /// <summary>
        /// Shared state; the lists stored here are the same instances that GetStoredZoom hands out.
        /// </summary>
        private readonly IDictionary<RenderSurfaceID, IList<StoredZoom>> cachedZooms = new Dictionary<RenderSurfaceID, IList<StoredZoom>>();

        #region IStoredZoomService Members

        public void RegisterZoom(RenderSurfaceID id, Point center, Size size, double? zoomLevel)
        {
            if (id == null)
            {
                return;
            }

            IList<StoredZoom> storedZoom;
            StoredZoom previousStoredZoom;
            lock (this.cachedZooms)
            {
                if (this.cachedZooms.ContainsKey(id))
                {
                    storedZoom = this.cachedZooms[id];
                }
                else
                {
                    storedZoom = new List<StoredZoom>();
                    this.cachedZooms.Add(id, storedZoom);
                }

                // Example: a center of (320,240) on a 640x480 surface is stored as (0.5,0.5). A
                // zero width or height gives Infinity or NaN.
                var zoomCenter = new Point(center.X / size.Width, center.Y / size.Height);
                // This is read before the new step is added, so it is the prior step that has a
                // level.
                previousStoredZoom = storedZoom.LastOrDefault(z => z.ZoomLevel.HasValue);
                storedZoom.Add(new StoredZoom(zoomCenter, zoomLevel));
                // A step without a level is still recorded but raises no event.
                if (!zoomLevel.HasValue)
                {
                    return;
                }
            }

            if (previousStoredZoom == null)
            {
                // For the first step with a level, a level of 2.0 reports true and a level of 1.0
                // reports false.
                this.ZoomedInChanged?.Invoke(this, new ZoomEventArgs(id, zoomLevel > 1));
                return;
            }

            // Steps without a level are skipped when the previous step is read.
            if (previousStoredZoom.ZoomLevel <= 1 && zoomLevel > 1)
            {
                // For example, going from 1.0 to 1.5 reports true.
                this.ZoomedInChanged?.Invoke(this, new ZoomEventArgs(id, true));
                return;
            }

            // Going from 2 to 0.8 reports false; a change that stays on one side, such as 2 to 3,
            // raises nothing.
            if (previousStoredZoom.ZoomLevel > 1 && zoomLevel <= 1)
            {
                this.ZoomedInChanged?.Invoke(this, new ZoomEventArgs(id, false));
            }
        }

        public void RegisterZoomOut(RenderSurfaceID id)
        {
            if (id == null)
            {
                return;
            }

            // This is taken before Clear removes the list. Any recorded step counts, even one at
            // level 1 or without a level.
            var notify = this.GetStoredZoom(id).Any();
            this.Clear(id);

            if (notify)
            {
                this.ZoomedInChanged?.Invoke(this, new ZoomEventArgs(id, false));
            }
        }

        public bool HasZoomedIn(RenderSurfaceID id)
        {
            if (id == null)
            {
                return false;
            }

            lock (this.cachedZooms)
            {
                // This is true once any step has been recorded, whatever its level, so it shows
                // that a history exists, not that the level is above 1.
                return this.cachedZooms.ContainsKey(id);
            }
        }

        /// <summary>
        /// An unknown id gets a new empty list; a known id gets the stored list itself, which can
        /// still change after the lock is released.
        /// </summary>
        public IList<StoredZoom> GetStoredZoom(RenderSurfaceID id)
        {
            if (id == null)
            {
                return new List<StoredZoom>();
            }

            lock (this.cachedZooms)
            {
                if (!this.cachedZooms.ContainsKey(id))
                {
                    return new List<StoredZoom>();
                }

                return this.cachedZooms[id];
            }
        }

        public void Clear(RenderSurfaceID id)
        {
            if (id == null)
            {
                return;
            }

            lock (this.cachedZooms)
            {
                if (this.cachedZooms.ContainsKey(id))
                {
                    this.cachedZooms.Remove(id);
                }
            }
        }

        #endregion
    }
}
