using System;
using System.Windows;
using Telvonex.MediaEngine.Streaming;

namespace Client.Common.UI.Controls.Streaming.Private.Helpers;

/// <summary>
/// Where a point of the view lies against the video the stream controller draws. The video's
/// destination rectangle is in surface pixels; points of the view are converted with its DPI.
/// </summary>
internal static class StreamControllerVideoExtensions
{
    public static bool ContainsPoint(this IStreamController streamController, Point point, FrameworkElement element)
    {
        return streamController.DestinationRectangle.Contains(element.PointToPixel(point));
    }

    public static Point ClampToVideo(this IStreamController streamController, Point point, FrameworkElement element)
    {
        return streamController.ClampToVideo(point, element, new Vector(0, 0));
    }

    /// <summary>
    /// The point is moved into the video, at least margin (pixels) away from its edges; on a video
    /// smaller than two margins it goes to the video's middle on that axis.
    /// </summary>
    public static Point ClampToVideo(this IStreamController streamController, Point point, FrameworkElement element, Vector margin)
    {
        Rect video = streamController.DestinationRectangle;
        if (video.IsEmpty)
        {
            return point;
        }

        Point pixel = element.PointToPixel(point);
        double x = Clamp(pixel.X, video.Left + margin.X, video.Right - margin.X);
        double y = Clamp(pixel.Y, video.Top + margin.Y, video.Bottom - margin.Y);
        return element.PixelToPoint(new Point(x, y));
    }

    private static double Clamp(double value, double min, double max)
    {
        return min > max ? (min + max) / 2 : Math.Max(min, Math.Min(max, value));
    }
}
