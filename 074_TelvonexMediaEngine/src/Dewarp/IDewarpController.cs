namespace Telvonex.MediaEngine.Dewarp
{
    using System;
    using System.Windows;
    using Telvonex.MediaEngine.Streaming;

    /// <summary>
    /// Functionality needed to control the dewarping of a given stream.
    /// </summary>
    public interface IDewarpController : IPtzStateHandler
    {
        /// <summary>
        /// Event occurs when zoom state changes.
        /// </summary>
        event EventHandler<DewarpZoomEventArgs> ZoomStateChanged;

        /// <summary>
        /// Pans the image with the specified degrees.
        /// </summary>
        /// <param name="degrees">The degrees.</param>
        void Pan(double degrees);

        /// <summary>
        /// Tilts the image with the specfied degrees.
        /// </summary>
        /// <param name="degrees">The degrees.</param>
        void Tilt(double degrees);

        /// <summary>
        /// Zooms by passing a zoom factor.
        /// </summary>
        /// <remarks>Zooms by using the vertical fov, doesn't move anything.</remarks>
        /// <param name="amount">The amount.</param>
        void Zoom(double amount);

        /// <summary>
        /// Zooms using a delta with specified zoom position.
        /// </summary>
        /// <param name="delta">The delta.</param>
        /// <param name="zoomPosition">The zoom position.</param>
        void Zoom(int delta, Point zoomPosition);

        /// <summary>
        /// Initiates a interpolated animation to reset the anti-aliasing zoom up to where it currently was
        /// </summary>
        void ResetZoom();

        /// <summary>
        /// Enters a state for dragging the dewarp-image.
        /// </summary>
        /// <param name="initialPosition">The initial drag position.</param>
        void EnterDragState(Point initialPosition);

        /// <summary>
        /// Drags the dewarp in window coordinates.
        /// </summary>
        /// <param name="currentPosition">Position of the drag in window coordinates.</param>
        /// <remarks>Must be called after <see cref="EnterDragState"/>. Will enter drag state if not already in drag state (defensive coding).</remarks>
        void Drag(Point currentPosition);

        /// <summary>
        /// Exits the drag state of the dewarp.
        /// </summary>
        /// <param name="exitPosition">The exit position.</param>
        /// <remarks>
        /// If the exit position is near the press position then pressing the drag state has the result 
        /// that the scene is zoomed into the point of press.
        /// If the exit position is not near the press position the scene is left where dragging left it.
        /// </remarks>
        void ExitDragState(Point exitPosition);
    }
}
