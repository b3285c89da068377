namespace Telvonex.MediaEngine.Dewarp
{
    using System;

    /// <summary>
    /// Event arguments for when the dewarp zoom changes.
    /// </summary>
    public class DewarpZoomEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DewarpZoomEventArgs"/> class.
        /// </summary>
        /// <param name="zoomFactor">Zoom factor for dewarping.</param>
        public DewarpZoomEventArgs(double zoomFactor)
        {
            this.ZoomFactor = zoomFactor;
        }

        /// <summary>
        /// Gets the zoom factor for dewarping.
        /// </summary>
        /// <returns>The zoom factor.</returns>
        public double ZoomFactor { get; private set; }
    }
}
