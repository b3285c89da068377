/*
 * Renders a WPF visual into a frozen bitmap. The visual is painted as a brush over a rectangle of
 * the requested render size inside a DrawingVisual. That drawing is then rendered into a Pbgra32
 * RenderTargetBitmap at the given DPI, and the frozen result is returned.
 */
namespace Client.Common.Snapshots.Private
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Telvonex.Core.DependencyInjection;

    [SingleInstance]
    public class WpfSnapshotService : IWpfSnapshotService
    {
        public BitmapSource GetSnapshot(Visual element, Size renderSize, Size dpiSize)
        {
            // A VisualBrush fills its area by default, so the element is scaled to cover the whole
            // render rectangle rather than drawn at its own size.
            Brush brush = new VisualBrush(element);

            var drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawRectangle(brush, null, new Rect(new Point(0, 0), renderSize));
                drawingContext.Close();
            }

            // Fractional sizes are truncated, for example 100.7 by 50.2 becomes a 100 by 50 pixel
            // bitmap.
            var renderTargetBitmap = new RenderTargetBitmap(
                (int)renderSize.Width,
                (int)renderSize.Height,
                dpiSize.Width,
                dpiSize.Height,
                PixelFormats.Pbgra32);

            renderTargetBitmap.Render(drawingVisual);

            // Freezing makes the bitmap read-only so it can be used from threads other than the
            // one that created it.
            renderTargetBitmap.Freeze();

            return renderTargetBitmap;
        }
    }
}
