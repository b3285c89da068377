/*
 * Grows or shrinks a normalized bounding-box extent in 0..1 space about its middle, clamping at
 * the edges. Position values are treated as left or top edges, and delta is a fraction of the
 * current length applied to each side.
 */
namespace Client.Recordings.VideoRedaction
{
    using System.Windows;
    using Client.Common.UI;

    public static class RedactionControllerHelper
    {
        /// <summary>
        /// Resizes the model's displayed geometry only, with no key frames and no controller. For
        /// example, delta 0.03 on width 0.2 moves each side out by 0.006.
        /// </summary>
        public static void ChangeBoundingBoxSize(this BoundingBoxModel boundingBox, double delta)
        {
            var newWidth = GetNewLength(boundingBox.Size.Width, boundingBox.BoundingBoxPosition.X, boundingBox.Size.Width * delta, out var newLeft);
            var newHeight = GetNewLength(boundingBox.Size.Height, boundingBox.BoundingBoxPosition.Y, boundingBox.Size.Height * delta, out var newTop);
            boundingBox.Size = new BindableSize(newWidth, newHeight);
            boundingBox.BoundingBoxPosition = new Point(newLeft, newTop);
        }

        /// <summary>
        /// Returns the new length and sets the new left or top edge, keeping the extent within
        /// 0..1.
        /// </summary>
        public static double GetNewLength(double length, double position, double delta, out double newPosition)
        {
            newPosition = position - delta;
            var right = position + length + delta;
            // Fits on both sides. For example, length 0.2, position 0.4 and delta 0.006 give 0.394
            // and 0.212.
            if (newPosition >= 0d && right <= 1d)
            {
                var newLength = length + (delta * 2);
                // Shrinking stops at a 0.01 minimum, and the edge is left unmoved.
                if (newLength < 0.01d)
                {
                    newPosition = position;
                    return 0.01d;
                }

                return newLength;
            }

            if (newPosition < 0d && right > 1d)
            {
                newPosition = 0d;
                return 1d;
            }

            // Only the near edge overflows, so it pins to 0 and the far edge still moves by delta.
            if (newPosition < 0d)
            {
                newPosition = 0d;
                return length + delta + position;
            }

            // Only the far edge overflows, so the length is chosen to end exactly at 1.
            newPosition = position - delta;
            return 1d - position + delta;
        }
    }
}
