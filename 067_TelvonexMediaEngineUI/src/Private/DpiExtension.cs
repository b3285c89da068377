/*
 * Extension helpers that convert between WPF device-independent units and physical pixels using a
 * visual's DPI scale, and that scale or crop bitmaps. GetDpi supplies the scale pair the other
 * conversions share: going to pixels multiplies by it, and going back divides by it. Scale and
 * Crop wrap their result in a frozen TransformedBitmap. The exception is that Scale returns the
 * source itself when no scaling is needed.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telvonex.MediaEngine.UI.Private;

public static class DpiExtension
{
    public static Size GetDpi(this Visual visual)
    {
        var dpi = VisualTreeHelper.GetDpi(visual);
        // DpiScaleX and DpiScaleY are ratios to 96 DPI, so 144 DPI gives 1.5; the returned Size
        // holds these ratios, not DPI values.
        return new Size(dpi.DpiScaleX, dpi.DpiScaleY);
    }

    public static Point PixelToPoint(this Visual visual, Point pixel)
    {
        var dpi = GetDpi(visual);
        pixel.X /= dpi.Width;
        pixel.Y /= dpi.Height;
        return pixel;
    }

    /// <summary>
    /// Takes a pixel position relative to the visual, converts it to device-independent units, then
    /// maps it to screen coordinates with PointToScreen.
    /// </summary>
    public static Point PixelToScreen(this Visual visual, Point point)
    {
        var dpi = GetDpi(visual);
        point.X /= dpi.Width;
        point.Y /= dpi.Height;
        return visual.PointToScreen(point);
    }

    public static Point PointToPixel(this Visual visual, Point point)
    {
        var dpi = GetDpi(visual);
        point.X *= dpi.Width;
        point.Y *= dpi.Height;
        return point;
    }

    public static Size GetPixelSize(this FrameworkElement element)
    {
        var pointSize = new Size(element.ActualWidth, element.ActualHeight);
        return PointSizeToPixelSize(element, pointSize);
    }

    public static Size PointSizeToPixelSize(this Visual element, Size pointSize)
    {
        var dpi = GetDpi(element);
        return new Size(pointSize.Width * dpi.Width, pointSize.Height * dpi.Height);
    }

    public static BitmapSource Scale(this BitmapSource source, Size dpi)
    {
        return Scale(source, Size.Empty, dpi);
    }

    public static BitmapSource Scale(this BitmapSource source, Size requestedSize, Size dpi)
    {
        // No requested size combined with a scale of 1.0 means there is nothing to transform.
        if (requestedSize == Size.Empty && dpi == new Size(1.0, 1.0))
        {
            return source;
        }

        double? scaleX = null, scaleY = null;
        if (requestedSize != Size.Empty)
        {
            // The requested size is divided by the source size times the scale. For example, a
            // 200-wide source at scale 2 requested at 200 gives 200/(200*2) = 0.5.
            scaleX = requestedSize.Width / (source.Width * dpi.Width);
            scaleY = requestedSize.Height  / (source.Height * dpi.Height);
        }
        else
        {
            // Without a requested size the bitmap is shrunk by the DPI scale, so a scale of 1.25
            // gives 0.8 on both axes.
            scaleX = 1 / dpi.Width;
            scaleY = 1 / dpi.Height;
        }

        // A computed factor of exactly 1 on both axes returns the source unchanged. This happens,
        // for example, when the requested size equals the source size times the scale.
        if (scaleY == 1 && scaleX == 1)
        {
            return source;
        }

        var transformedBitmap = new TransformedBitmap();
        transformedBitmap.BeginInit();
        transformedBitmap.Source = source;
        transformedBitmap.Transform = new ScaleTransform(scaleX.Value, scaleY.Value);
        transformedBitmap.EndInit();
        transformedBitmap.Freeze();
        return transformedBitmap;
    }

    public static BitmapSource Crop(this BitmapSource source, Rect cropRectangle)
    {
        var transformedBitmap = new TransformedBitmap();
#pragma warning disable CA1416
        transformedBitmap.BeginInit();
#pragma warning restore CA1416
        // The casts truncate each crop value toward zero, so an X of 10.7 becomes 10 and a width
        // of 99.9 becomes 99.
        transformedBitmap.Source = new CroppedBitmap(
            source,
            new Int32Rect(
                (int)cropRectangle.X,
                (int)cropRectangle.Y,
                (int)cropRectangle.Width,
                (int)cropRectangle.Height
            )
        );
#pragma warning disable CA1416
        transformedBitmap.EndInit();
#pragma warning restore CA1416
        transformedBitmap.Freeze();
        return transformedBitmap;
    }
}
