/*
 * Contract for hot-key pan, tilt and zoom commands that take no arguments.
 */
namespace Client.LiveView.Ptz
{
    public interface IHotKeyMechanicalPtzService
    {
        void ZoomOut();
        void RestoreZoom();
        void ZoomIn();
        void TiltUp();
        void TiltDown();
        void PanRight();
        void PanLeft();
    }
}
