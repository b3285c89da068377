/*
 * Keeps one surface's child window handle and its video element together with a cached visibility
 * flag.
 */
using TelvonexVideoElement = LantaRia.TelvonexVideoElement;
using System;

namespace Telvonex.MediaEngine
{
    public class RenderSurfaceData
    {
        public RenderSurfaceData(IntPtr videoWindow, TelvonexVideoElement videoElement)
        {
            VideoWindow = videoWindow;
            VideoElement = videoElement;
            // Starts from the window's actual visibility; RenderService.SetSurfaceVisibility keeps
            // it in step afterwards.
            IsVisible = NativeMethods.IsWindowVisible(videoWindow);
        }

        public IntPtr VideoWindow { get; }
        public TelvonexVideoElement VideoElement { get; }
        public bool IsVisible { get; set; }
    }
}
