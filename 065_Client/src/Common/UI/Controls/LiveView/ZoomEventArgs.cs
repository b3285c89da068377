/*
 * Event data naming a render surface and whether it is now zoomed in; both values are fixed at
 * construction.
 */
namespace Client.Common.UI.Controls.LiveView
{
    using System;
    using Telvonex.MediaEngine;

    public class ZoomEventArgs : EventArgs
    {
        public ZoomEventArgs(RenderSurfaceID id, bool isZoomedIn)
        {
            this.Id = id;
            this.IsZoomedIn = isZoomedIn;
        }

        public RenderSurfaceID Id { get; private set; }

        public bool IsZoomedIn { get; private set; }
    }
}
