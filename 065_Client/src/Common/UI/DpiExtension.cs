using System.Windows;
using System.Windows.Media;
using MediaEngineDpi = Telvonex.MediaEngine.UI.Private.DpiExtension;

namespace Client.Common.UI
{
    /// <summary>
    /// The client's conversions between WPF units and screen pixels; the media engine's UI holds
    /// them (the scale factor of a visual, 1.0 at 96 DPI).
    /// </summary>
    public static class DpiExtension
    {
        public static Size GetDpi(this Visual visual) => MediaEngineDpi.GetDpi(visual);

        public static Point PixelToPoint(this Visual visual, Point pixel) => MediaEngineDpi.PixelToPoint(visual, pixel);

        public static Point PointToPixel(this Visual visual, Point point) => MediaEngineDpi.PointToPixel(visual, point);

        public static Size GetPixelSize(this FrameworkElement element) => MediaEngineDpi.GetPixelSize(element);

        public static Size PointSizeToPixelSize(this Visual element, Size pointSize) => MediaEngineDpi.PointSizeToPixelSize(element, pointSize);
    }
}
