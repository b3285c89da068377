using System;
using System.Windows;
using Telvonex.MediaEngine.Streaming;

namespace Telvonex.MediaEngine.Dewarp
{
    /// <summary>
    /// Implementations use speed per 16 ms tick for momentum. The state set through
    /// IPtzStateHandler is restored after drag ends.
    /// </summary>
    public interface IDewarpRuntimeControl : IPtzStateHandler
    {
        /// <summary> Notifies zoom state changed. </summary>
        event EventHandler<DewarpZoomEventArgs> ZoomStateChanged;

        /// <summary> Pan by an absolute amount of degrees. </summary>
        void Pan( double degrees, bool applyMomentum = false );

        /// <summary> Tilt by an absolute amount of degrees. </summary>
        void Tilt( double degrees, bool applyMomentum = false );

        /// <summary> Zoom by an absolute amount of degrees. </summary>
        void Zoom( double amount, bool applyMomentum = false );

        /// <summary> Zoom by an relative amount. As used for mouse wheel. </summary>
        void Zoom(int delta, Point zoomPosition);

        /// <summary> Resets zoom with some fancy zoom out due to momentum semantics. </summary>
        void ResetZoom();

        /// <summary> Call this method whenever the initial drag motion starts. </summary>
        void EnterDragState(Point initialPosition);

        /// <summary> Drag to a new position. </summary>
        void Drag(Point currentPosition);

        /// <summary> Stops the dragging. </summary>
        void ExitDragState(Point exitPosition);
    }
}
