/*
 * Contract for hot-key digital pan, tilt and zoom, each taking the target element and using a
 * settable stream controller; RestoreZoom takes no element.
 */
using System.Windows;
using Telvonex.MediaEngine.Streaming;

namespace Client.LiveView.Ptz
{
    public interface IHotKeyDigitalPtzService
    {
        IStreamController StreamController { get; set; }

        void ZoomOut(FrameworkElement element);
        void RestoreZoom();
        void ZoomIn(FrameworkElement element);
        void TiltUp(FrameworkElement element);
        void TiltDown(FrameworkElement element);
        void PanRight(FrameworkElement element);
        void PanLeft(FrameworkElement element);
    }
}
