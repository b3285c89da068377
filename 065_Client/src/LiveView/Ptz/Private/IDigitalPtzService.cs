namespace Client.LiveView.Ptz.Private
{
    using System.Windows;

    using Telvonex.MediaEngine.Streaming;

    using ZoomTranslation = Client.Views.Cameras.Private.Modules.Helpers.ZoomTranslation;

    /// <summary>
    /// What callers use of <see cref="DigitalPtzService"/>: digital pan, tilt and zoom of the live view's element.
    /// </summary>
    public interface IDigitalPtzService
    {
        IStreamController StreamController { get; set; }

        bool IsRepeating { get; set; }

        void Initialize();

        void Uninitialize();

        void ZoomCenter(FrameworkElement element, double zoomFactor);

        void Zoom(FrameworkElement element, Point center, double zoomFactor);

        void ZoomLinear(FrameworkElement element, Point center, double zoomFactor);

        void RestoreZoom();

        void ClampZoom(FrameworkElement element);

        void ZoomOut(FrameworkElement element);

        void ZoomIn(FrameworkElement element);

        void TiltUp(FrameworkElement element);

        void TiltDown(FrameworkElement element);

        void PanRight(FrameworkElement element);

        void PanLeft(FrameworkElement element);

        void PanAndTilt(int tilt, int pan, FrameworkElement element);

        void Move(Vector movement, FrameworkElement element);

        void MoveTo(FrameworkElement element, Point position, ZoomTranslation translation, bool enforce = false);

        void MoveTo(FrameworkElement element, float zoomValue, ZoomTranslation translation, bool enforce = false);

        Point GetCenter();
    }
}
