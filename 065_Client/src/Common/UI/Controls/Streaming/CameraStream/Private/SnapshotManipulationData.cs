/*
 * Immutable snapshot of a stream's framing: where the image was drawn, the surface size, and the
 * digital PTZ zoom level and center offset, captured so a still image can keep the same view.
 */
using System.Windows;
using Telvonex.MediaEngine.Stitching;
using JetBrains.Annotations;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private
{
    internal class SnapshotManipulationData
    {
        /// <summary>
        /// Only the constructor assigns the values, and every property is get-only.
        /// </summary>
        public SnapshotManipulationData(Rect destinationRectangle, Size surfaceSize, double zoomLevel, Point centerOffset)
        {
            DestinationRectangle = destinationRectangle;
            SurfaceSize = surfaceSize;
            ZoomLevel = zoomLevel;
            CenterOffset = centerOffset;
        }

        public Rect DestinationRectangle { get; }

        public Size SurfaceSize { get; }

        public double ZoomLevel { get; }

        public Point CenterOffset { get; }
    }
}
