/*
 * Produces a dewarped copy of a still bitmap. The view data is rescaled from display size to the
 * bitmap's pixel height, and the pixels are copied into a buffer with 4 bytes per pixel. That
 * buffer is dewarped by SoftwareDewarpService and the result is written into a new Pbgra32 bitmap
 * of the same size.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.Dewarp
{
    public class DewarpSnapshotHelper : IDewarpSnapshotHelper
    {
        private const int BytesPerPixel = 4;

        public async Task<BitmapSource> CreateDewarpedSnapshotAsync(DewarpData dewarpData, BitmapSource bitmap)
        {
            Parameter.RequiresNotNull(dewarpData);
            Parameter.RequiresNotNull(bitmap);

            Log.Info("Start creating dewarped snapshot");

            // The factor is bitmap pixel height over display height; for example, 1944 over 486
            // gives 4, so the lens profile and the centre scale up fourfold.
            dewarpData = dewarpData.GetScaledDewarpData(bitmap.PixelHeight/dewarpData.ImageSize.Height);

            byte[] dewarpedPixels = await SoftwareDewarpService.DewarpImageInSoftwareAsync(ImageToByte(bitmap), bitmap.PixelWidth, bitmap.PixelHeight, dewarpData);

            var dewarpedSnapshot = new WriteableBitmap(bitmap.PixelWidth, bitmap.PixelHeight,
                                                       96, 96, PixelFormats.Pbgra32, null);
            // The stride is 4 bytes times the width, and the dewarped buffer must hold exactly
            // width x height pixels in that layout.
            dewarpedSnapshot.WritePixels(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight), dewarpedPixels,
                                         BytesPerPixel*bitmap.PixelWidth, 0);
            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // created it.
            dewarpedSnapshot.Freeze();

            Log.Info("Dewarped snapshot created");

            return dewarpedSnapshot;
        }

        private static byte[] ImageToByte(BitmapSource imageSource)
        {
            // CopyPixels writes in the source's own format, and the buffer is sized for 4 bytes
            // per pixel.
            var bytes = new byte[imageSource.PixelWidth * imageSource.PixelHeight * BytesPerPixel];
            imageSource.CopyPixels(bytes, BytesPerPixel * imageSource.PixelWidth, 0);
            return bytes;
        }
    }
}
