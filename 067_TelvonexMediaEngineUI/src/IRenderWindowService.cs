/*
 * Declares the per-window rendering contract that RenderWindowService implements. A render window
 * is first attached to a WPF Window from geometry parameters; video placeholders inside that
 * window are then attached and each gets a RenderSurfaceId. Later calls name a surface by that id,
 * or name the owner window, to update layout, visibility or z-order, or to open a stream
 * controller.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;

namespace Telvonex.MediaEngine.UI
{
    public interface IRenderWindowService
    {
        bool IsRenderWindowAttached(Window window);
        void AttachRenderWindow(RenderWindowGeometryParameters parameters);
        void DetachRenderWindow(Window owner);
        void ForceZorder(Window owner);
        RenderSurfaceId AttachVideo(FrameworkElement placeholder);
        void DetachVideo(RenderSurfaceId id);
        void UpdatePositionAndSize(Window owner);
        void UpdatePositionAndSize(RenderSurfaceId id, FrameworkElement placeholder, DispatcherPriority? dispatcherPriority = null);
        Task<IStreamController> OpenStreamAsync(RenderSurfaceId id, StreamConfiguration configuration, CancellationToken ct);
        void SetVisibility(RenderSurfaceId id, bool visible);
        bool GetVisibility(RenderSurfaceId id);
    }
}
