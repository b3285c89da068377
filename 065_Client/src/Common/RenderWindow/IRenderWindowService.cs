/*
 * Declares window-level render management: a render window is attached through geometry parameters
 * and later detached, reordered or resized by its owner Window, while video surfaces are attached
 * to placeholders and addressed by RenderSurfaceId, including opening a cancellable stream onto
 * one.
 */
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Threading.Tasks;
using System.Threading;

namespace Client.Common.RenderWindow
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
        void UpdatePositionAndSize(RenderSurfaceId id, FrameworkElement placeholder);
        Task<IStreamController> OpenStreamAsync(RenderSurfaceId id, StreamConfiguration configuration, CancellationToken ct);
        void SetVisibility(RenderSurfaceId id, bool visible);
        bool GetVisibility(RenderSurfaceId id);
    }
}
