/*
 * Immutable digital pan/zoom of a stream: a center offset and a zoom level.
 */
using System.Globalization;
using System.Windows;

namespace Telvonex.MediaEngine.Streaming.Data
{
    public class DigitalPtzState
    {
        /// <summary>
        /// Zero offset with zoom level 1, used by RendererConfiguration when no starting view is
        /// given.
        /// </summary>
        public static readonly DigitalPtzState DefaultState = new DigitalPtzState(new Point(0, 0), 1); 

        public DigitalPtzState(Point centerOffset, double zoomLevel)
        {
            CenterOffset = centerOffset;
            ZoomLevel = zoomLevel;
        }

        public Point CenterOffset { get; }
        public double ZoomLevel { get; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Center offset: {0}, Zoom Level: {1}", CenterOffset, ZoomLevel);
    }
}
