namespace Client.Common.UI.Controls.LiveView
{
    using System.Windows;

    /// <summary>
    /// Data class which holds zoom information.
    /// </summary>
    public class StoredZoom
    {
        /// <summary>
        /// Creates a new <see cref="StoredZoom"/>.
        /// </summary>
        public StoredZoom(Point relativeCenter, double? zoomLevel)
        {
            // Coordinates are fractions of the video size, so 0.5,0.5 is the center at any
            // resolution.
            this.RelativeCenter = relativeCenter;
            // Null means only the center point was stored and no zoom level goes with it.
            this.ZoomLevel = zoomLevel;
        }

        /// <summary>
        /// Gets the center point of this zoom level relative to the video resolution.
        /// </summary>
        public Point RelativeCenter { get; private set; }

        /// <summary>
        /// Gets the zoom level or null if this zoom is not associated with any zoom level.
        /// </summary>
        public double? ZoomLevel { get; private set; }
    }
}
