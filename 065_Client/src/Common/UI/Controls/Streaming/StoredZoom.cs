/*
 * Holds one recorded zoom step: its center as a fraction of the surface size, and a zoom level
 * that can be absent.
 */
using System.Windows;

namespace Client.Common.UI.Controls.Streaming
{
    public class StoredZoom
    {
        public StoredZoom(Point relativeCenter, double? zoomLevel)
        {
            RelativeCenter = relativeCenter;
            ZoomLevel = zoomLevel;
        }

        public Point RelativeCenter
        {
            get;
            private set;
        }

        public double? ZoomLevel
        {
            get;
            private set;
        }
    }
}
