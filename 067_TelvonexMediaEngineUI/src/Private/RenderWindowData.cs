namespace Telvonex.MediaEngine.UI.Private
{
    using System.Collections.Generic;
    using System.Windows;
    using Telvonex.MediaEngine.Services.Rendering;

    /// <summary>
    /// One render window: the WPF window it is attached to, its render service, its geometry
    /// service, and the video surfaces placed on it.
    /// </summary>
    internal class RenderWindowData
    {
        public RenderWindowData(Window owner, IRenderService renderService, IRenderWindowGeometryService renderWindowGeometryService)
        {
            this.Owner = owner;
            this.RenderService = renderService;
            this.RenderWindowGeometryService = renderWindowGeometryService;
        }

        public Window Owner { get; }

        public IRenderService RenderService { get; }

        public IRenderWindowGeometryService RenderWindowGeometryService { get; }

        public List<RenderSurfaceId> RenderSurfaceIds { get; } = new List<RenderSurfaceId>();
    }
}
