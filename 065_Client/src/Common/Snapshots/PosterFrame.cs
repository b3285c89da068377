namespace Client.Common.Snapshots
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// A still image of a camera and the size it was requested at.
    /// </summary>
    public class PosterFrame
    {
        private readonly BitmapSource image;

        public PosterFrame(BitmapSource image, Size requestedSize)
        {
            this.image = image;
            RequestedSize = requestedSize;
        }

        public Size RequestedSize { get; }

        /// <summary>
        /// The image with the given DPI (x = Width, y = Height), so it is shown at its pixel size on that screen.
        /// </summary>
        public BitmapSource GetImage(Size dpi)
        {
            if (image == null || (image.DpiX == dpi.Width && image.DpiY == dpi.Height))
            {
                return image;
            }

            var source = image.Format == PixelFormats.Bgra32 ? image : new FormatConvertedBitmap(image, PixelFormats.Bgra32, null, 0);
            var stride = source.PixelWidth * 4;
            var pixels = new byte[stride * source.PixelHeight];
            source.CopyPixels(pixels, stride, 0);
            var result = BitmapSource.Create(source.PixelWidth, source.PixelHeight, dpi.Width, dpi.Height, PixelFormats.Bgra32, null, pixels, stride);
            result.Freeze();
            return result;
        }
    }
}
