namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using System.Windows;
    using Telvonex.MediaEngine.Streaming;

    /// <summary>
    /// Selects the animation curve used by MoveTo.
    /// </summary>
    public enum ZoomTranslation
    {
        Bouncy,
        BellCurve
    }

    public interface IDigitalPtzService
    {
        /// <summary>
        /// Settable, so the controller can be swapped after creation.
        /// </summary>
        IStreamController StreamController { get; set; }

        /// <summary>
        /// Whether zoom is above 100%.
        /// </summary>
        bool IsZoomedIn { get; }

        void ZoomOut(FrameworkElement element);

        void RestoreZoom();

        /// <summary>
        /// The element is passed in so the zoom can be limited to its size.
        /// </summary>
        void ClampZoom(FrameworkElement element);

        void ZoomIn(FrameworkElement element);

        void ZoomCenter(FrameworkElement element, double zoomFactor);

        void Zoom(FrameworkElement element, Point position, double zoomFactor);

        /// <summary>
        /// Takes the same arguments as Zoom.
        /// </summary>
        void ZoomLinear(FrameworkElement element, Point position, double zoomFactor);

        void TiltUp(FrameworkElement element);

        void TiltDown(FrameworkElement element);

        void PanRight(FrameworkElement element);

        void PanLeft(FrameworkElement element);

        /// <summary>
        /// Perform a tilt and pan movement.
        /// </summary>
        /// <param name="tilt">The pointer movement in the Y-telvonex.</param>
        /// <param name="pan">The pointer movement in the X-telvonex.</param>
        /// <param name="element">Used for offset-calculation (scaling).</param>
        void PanAndTilt(int tilt, int pan, FrameworkElement element);

        /// <summary>
        /// Takes the movement as a vector, where PanAndTilt takes separate integers.
        /// </summary>
        void Move(Vector movement, FrameworkElement element);

        /// <summary>
        /// Animates the zoom/pan to specified position.
        /// </summary>
        void MoveTo(FrameworkElement element, float zoomValue, ZoomTranslation translation, bool enforce = false);

        /// <summary>
        /// Takes a target position, where the other overload takes a zoom value.
        /// </summary>
        void MoveTo(FrameworkElement element, Point position, ZoomTranslation translation, bool enforce = false);

        void Initialize();

        void Uninitialize();
    }
}
