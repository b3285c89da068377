/*
 * Declares a disposable service that places video surfaces over placeholder elements: AttachVideo
 * returns a RenderSurfaceId used in later visibility, geometry and detach calls, Show returns the
 * render service, and ZOrder lists three layers from back to front.
 */
using Telvonex.MediaEngine.Services.Rendering;
using System;
using System.Windows;

namespace Client.Common.RenderWindow
{
    public enum ZOrder
    {
        Background,
        Middle,
        Front
    }

    public interface IRenderWindowGeometryService : IDisposable
    {
        RenderSurfaceId AttachVideo(FrameworkElement placeholderElement);
        void DetachVideo(RenderSurfaceId id);
        void UpdatePositionAndSize();
        void ForceZOrder();
        void SetVisibility(RenderSurfaceId id, bool visible);
        bool GetVisibility(RenderSurfaceId id);
        void UpdatePositionAndSize(RenderSurfaceId id, FrameworkElement placeholder);
        IRenderService Show();
        void Close();
        void PrepareClose();
    }
}
