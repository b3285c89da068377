/*
 * Helpers that decode image bytes into a System.Drawing bitmap, letterbox it into a fixed target
 * size, and copy its pixels into a WPF WriteableBitmap. A supplied WriteableBitmap is reused when
 * its pixel size matches. The private format mapping chooses the WPF pixel format used when a new
 * target has to be created.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telvonex.Core.Logging;

namespace Client.Recordings.ExternalData.Private.Image
{
    internal static class BitmapExtensions
    {
        /// <summary>
        /// System.Drawing expects the stream to stay open for the bitmap's lifetime, so the stream
        /// is left undisposed and is released together with the bitmap.
        /// </summary>
        public static Bitmap ToBitmap(this byte[] imageData)
        {
            var sr = new MemoryStream(imageData);
            return new Bitmap(sr);
        }

        /// <summary>
        /// Scales by the smaller of the two ratios so the whole image fits, then centers it. For
        /// example, 1280x720 into 640x500 uses ratio 0.5 and draws 640x360 at offset (0, 70). The
        /// uncovered band of the new canvas keeps its initial transparent pixels.
        /// </summary>
        public static Bitmap ResizeImage(this Bitmap imageToResize, int desiredWidth, int desiredHeight)
        {
            var originalWidth = imageToResize.Width;
            var originalHeight = imageToResize.Height;

            var widthRatio = (float)desiredWidth / originalWidth;
            var heightRatio = (float)desiredHeight / originalHeight;
            var ratio = heightRatio < widthRatio ? heightRatio : widthRatio;

            var newWidth = (int)(originalWidth * ratio);
            var newHeight = (int)(originalHeight * ratio);

            var cropRect = new Rectangle((desiredWidth - newWidth) / 2, (desiredHeight - newHeight) / 2, newWidth, newHeight);

            var b = new Bitmap(desiredWidth, desiredHeight);

            // Copying the source DPI lets a WriteableBitmap created from this result carry the
            // same resolution.
            b.SetResolution(imageToResize.HorizontalResolution, imageToResize.VerticalResolution);

            using (var g = Graphics.FromImage(b))
            {
                // SourceCopy writes source pixels over the canvas instead of blending them with
                // it.
                g.CompositingMode = CompositingMode.SourceCopy;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    // Flipped tiling gives the bicubic filter mirrored pixels to sample beyond the
                    // source edges, which avoids dark fringes along the border.
                    wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                    g.DrawImage(imageToResize, cropRect, 0, 0, originalWidth, originalHeight, GraphicsUnit.Pixel, wrapMode);
                }
            }
            return b;
        }

        public static bool IsSameSizeAs(this Bitmap bitmap, WriteableBitmap writeableBitmap)
        {
            return bitmap.Width == writeableBitmap.PixelWidth && bitmap.Height == writeableBitmap.PixelHeight;
        }

        public static WriteableBitmap ToWriteableBitmap(this Bitmap bitmap, WriteableBitmap writableBitmapToReuse)
        {
            WriteableBitmap convertedBitmap;

            // A new target is created when none is supplied or its pixel size differs. Otherwise
            // the supplied bitmap is overwritten in place.
            if (writableBitmapToReuse is null || !bitmap.IsSameSizeAs(writableBitmapToReuse))
            {
                convertedBitmap = new WriteableBitmap(bitmap.Width, bitmap.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution, bitmap.PixelFormat.ConvertPixelFormat(), null);
            }            
            else
            {
                convertedBitmap = writableBitmapToReuse;
            }

            try
            {
                var locked = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
                // Copies the locked pixels in one call, using the source stride. The buffer length
                // passed is width times height times four bytes.
                convertedBitmap.WritePixels(new System.Windows.Int32Rect(0, 0, locked.Width, locked.Height), locked.Scan0, locked.Width * locked.Height * 4, locked.Stride, 0, 0);
                bitmap.UnlockBits(locked);
            }
            catch (Exception e)
            {
                Log.Warn(e);
            }            

            return convertedBitmap;
        }

        /// <summary>
        /// Pixel formats without an explicit case fall back to Bgra32.
        /// </summary>
        private static System.Windows.Media.PixelFormat ConvertPixelFormat(this System.Drawing.Imaging.PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    return PixelFormats.Bgr24;

                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    return PixelFormats.Bgr32;

                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                    return PixelFormats.Bgra32;

                default:
                    return PixelFormats.Bgra32;
            }
        }
    }
}
