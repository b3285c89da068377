/*
 * Declares the disposable object behind one render window. Show returns the IRenderService used to
 * open streams, and placeholders attach as RenderSurfaceIds. RenderWindowService calls
 * PrepareClose, then Close, then Dispose when it tears the window down.
 */
using System;
using System.Windows;
using Telvonex.MediaEngine.Services.Rendering;

namespace Telvonex.MediaEngine.UI
{
    public interface IRenderWindowGeometryService : IDisposable
    {
        RenderSurfaceId AttachVideo(FrameworkElement placeholderElement);
        void DetachVideo(RenderSurfaceId id);
        void UpdatePositionAndSize();
        void ForceZorder();
        void SetVisibility(RenderSurfaceId id, bool visible);
        bool GetVisibility(RenderSurfaceId id);
        void UpdatePositionAndSize(RenderSurfaceId id, FrameworkElement placeholder, System.Windows.Threading.DispatcherPriority? dispatcherPriority = null);
        IRenderService Show();
        void Close();
        void PrepareClose();
    }
}
