using System.Windows;
using Telvonex.MediaEngine.Streaming;

namespace Client.Common.UI.Controls.Streaming.Private.Helpers;

/// <summary>
/// Digital pan, tilt and zoom act on a FrameworkElement rather than moving the camera.
/// </summary>
public interface IDigitalPtzService
{
    /// <summary>
    /// The video source that this current view is displaying.
    /// </summary>
    IStreamController StreamController { get; }

    /// <summary>
    /// is the video in digital zoom?
    /// </summary>
    bool IsZoomedIn { get; }

    /// <summary>
    /// zoom out one step, ending up in full view, or stay out when in full view
    /// </summary>
    void ZoomOut(FrameworkElement element);

    /// <summary>
    /// Zoom back to full view
    /// </summary>
    void RestoreZoom();

    /// <summary>
    /// Make sure the element cannot go outside the area of the renderwindow/parent
    /// </summary>
    void ClampZoom(FrameworkElement element);

    /// <summary>
    /// zoom in one step unless max zoom
    /// </summary>
    void ZoomIn(FrameworkElement element);

    /// <summary>
    /// zoom around the center of the element
    /// </summary>
    void ZoomCenter(FrameworkElement element, double zoomFactor);

    /// <summary>
    /// Zoom around position
    /// </summary>
    void Zoom(FrameworkElement element, Point position, double zoomFactor);

    /// <summary>
    /// Zoom around position
    /// </summary>
    void ZoomLinear(FrameworkElement element, Point position, double zoomFactor);

    /// <summary>
    /// Tilt up
    /// </summary>
    void TiltUp(FrameworkElement element);

    /// <summary>
    /// Tilt down
    /// </summary>
    void TiltDown(FrameworkElement element);

    /// <summary>
    /// Pan right
    /// </summary>
    void PanRight(FrameworkElement element);

    /// <summary>
    /// Pan left
    /// </summary>
    void PanLeft(FrameworkElement element);

    /// <summary>
    /// Pan and tilt
    /// </summary>
    void PanAndTilt(int tilt, int pan, FrameworkElement element);

    /// <summary>
    /// Move (to pan or tilt)
    /// </summary>
    void Move(Vector movement, FrameworkElement element);

    /// <summary>
    /// Overload that moves to a zoom value, with the same translation and enforce options as the
    /// position overload.
    /// </summary>
    void MoveTo(FrameworkElement element, float zoomValue, ZoomTranslation translation, bool enforce = false);

    /// <summary>
    /// Move a position on the given element with visual bounce effect
    /// </summary>
    void MoveTo(FrameworkElement element, Point position, ZoomTranslation translation, bool enforce = false);

    /// <summary>
    /// Initialize and Uninitialize are paired.
    /// </summary>
    void Initialize();

    void Uninitialize();

    /// <summary>
    /// The controller is read-only on the property and replaced only through this method.
    /// </summary>
    void SetStreamController(IStreamController streamController);
}
