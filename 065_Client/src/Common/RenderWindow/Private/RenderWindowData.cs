/*
 * Groups what RenderWindowService keeps for each owner window: the owner, the render service
 * returned by the geometry service's Show, that geometry service, and the ids of the surfaces
 * attached to it.
 */
using System.Collections.Generic;
using System.Windows;
using Telvonex.MediaEngine.Services.Rendering;

namespace Client.Common.RenderWindow.Private
{
    internal class RenderWindowData
    {
        #region Constructors

        public RenderWindowData( Window owner, IRenderService renderService, IRenderWindowGeometryService renderWindowGeometryService )
        {
            Owner = owner;
            RenderService = renderService;
            RenderWindowGeometryService = renderWindowGeometryService;
            RenderSurfaceIds = new List<RenderSurfaceId>();
        }

        #endregion

        #region Public Properties

        public Window Owner { get; private set; }

        public IRenderService RenderService { get; private set; }

        public IRenderWindowGeometryService RenderWindowGeometryService { get; private set; }

        /// <summary>
        /// RenderWindowService.AttachVideo fills this list and DetachVideo empties it. While it is
        /// non-empty, detaching the render window parks this data instead of closing it.
        /// </summary>
        public IList<RenderSurfaceId> RenderSurfaceIds { get; private set; }

        #endregion
    }
}
