/*
 * Maps points between an element's device-independent coordinates and the stream controller's
 * destination rectangle, which is in pixels. Each method converts the rectangle corners with the
 * element's DPI scale first, and then clamps, tests or rescales the point. When the controller or
 * element is null, the point is returned unchanged, or the containment test returns false.
 */
using System.Windows;
using System.Windows.Media;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.UI.Private;

namespace Telvonex.MediaEngine.UI;

public static class VideoSurfaceGeometry
{
    /// <summary>
    /// Clamps each telvonex into the video rectangle, edges included.
    /// </summary>
    public static Point ClampToVideo(IStreamController? streamController, Point desiredPosition, Visual element)
    {
        if (streamController is null || element is null)
        {
            return desiredPosition;
        }

        var rect = streamController.DestinationRectangle;
        // The corners are in pixels; at scale 1.5, a corner at (300,150) becomes (200,100) in
        // element units before clamping.
        var topLeft = element.PixelToPoint(rect.TopLeft);
        var bottomRight = element.PixelToPoint(rect.BottomRight);
        // Min then Max pins each axis into the range from topLeft to bottomRight, so a point
        // already inside comes back as is.
        return new Point
        {
            X = Math.Max(topLeft.X, Math.Min(bottomRight.X, desiredPosition.X)),
            Y = Math.Max(topLeft.Y, Math.Min(bottomRight.Y, desiredPosition.Y))
        };
    }

    public static Point ClampToVideo(IStreamController? streamController, Point desiredPosition, Visual element, Vector padding)
    {
        if (streamController is null || element is null)
        {
            return desiredPosition;
        }

        var rect = streamController.DestinationRectangle;
        // Padding is applied in pixels before the DPI conversion, so a padding of (10,10) at scale
        // 2 narrows the allowed area by 5 units on each side.
        var topLeft = element.PixelToPoint(rect.TopLeft + padding);
        var bottomRight = element.PixelToPoint(rect.BottomRight - padding);
        return new Point
        {
            X = Math.Max(topLeft.X, Math.Min(bottomRight.X, desiredPosition.X)),
            Y = Math.Max(topLeft.Y, Math.Min(bottomRight.Y, desiredPosition.Y))
        };
    }

    public static bool ContainsPoint(IStreamController? streamController, Point point, Visual element)
    {
        if (streamController is null || element is null)
        {
            return false;
        }

        var rect = streamController.DestinationRectangle;
        // Rect built from two corners orders them itself, and Contains counts points on the edges
        // as inside.
        var localRect = new Rect(
            element.PixelToPoint(rect.TopLeft),
            element.PixelToPoint(rect.BottomRight));
        return localRect.Contains(point);
    }

    public static Point ToVideoCoordinates(IStreamController? streamController, Point point, FrameworkElement element)
    {
        if (streamController is null || element is null)
        {
            return point;
        }

        // Note: GetImageCoordinates returns a normalized value with MaxValue = 1 so this needs to be scaled first.
        var imageCoordinates = streamController.GetImageCoordinates(element.PointToPixel(point));
        // For example, (0.5, 0.25) on a 400x300 element gives (200, 75).
        imageCoordinates.X *= element.ActualWidth;
        imageCoordinates.Y *= element.ActualHeight;
        return imageCoordinates;
    }
}
