/*
 * Turns a raw 32-bit frame held in an IMediaBuffer into a standalone Bitmap, which can then be
 * flipped vertically and resized to a requested aspect ratio. CreateBitmapFromBuffer wraps the
 * buffer memory, copies it and marks the buffer empty. It then hands the copy to
 * AdjustAspectRatioWhenNeeded. That method calls ResizeBitmapToAspectRatio and ResizeBitmapTo only
 * when the ratio differs, and it disposes the bitmap it replaces.
 */
namespace AcsCore.FrameDecoding
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming;
    using DirectXMediaObject;

    public static class BitmapHelper
    {
        public static Bitmap? CreateBitmapFromBuffer(IMediaBuffer sourceBuffer, int width, int height, AspectRatio? imageAspectRatio, bool flipBitmap = true)
        {
            Utility.ThrowExceptionForHResult(sourceBuffer.GetBufferAndLength(out var sourceBufferPointer, out var bufferLength), "Failed getting buffer and length");
            if (bufferLength == 0)
            {
                return null;
            }

            // Stride is the number of bytes per row, taken from the total length; for example,
            // 1228800 bytes over 480 rows gives 2560, which is 640 pixels at 4 bytes each.
            var stride = (int)(bufferLength / height);

            // This wrapper reads pixels straight from the buffer pointer, so it is copied into a
            // bitmap with its own pixel memory before the wrapper is disposed.
            var bitmap = new Bitmap(width, height, stride, PixelFormat.Format32bppRgb, sourceBufferPointer);
            var clonedBitmap = new Bitmap(bitmap);
            bitmap.Dispose();

            // Setting the length to 0 marks the buffer's content as consumed, once the copy no
            // longer depends on it.
            Utility.ThrowExceptionForHResult(sourceBuffer.SetLength(0), "Failed setting length");

            if (flipBitmap)
            {
                // Rotate180FlipX amounts to a vertical flip: the row order is reversed and each
                // row keeps its left-to-right order.
                clonedBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            }

            return imageAspectRatio == null ? clonedBitmap : AdjustAspectRatioWhenNeeded(clonedBitmap, imageAspectRatio.Value);
        }

        public static Bitmap ResizeBitmapToAspectRatio(Image bmp, AspectRatio targetAspectRatio)
        {
            int targetWidth = bmp.Width;
            // Width is kept and height follows the ratio, truncated to an int; 1280 wide at 16:9
            // gives 1280 / 16 * 9 = 720.
            int targetHeight = (int)(bmp.Width / (float)targetAspectRatio.Horizontal * targetAspectRatio.Vertical);

            return ResizeBitmapTo(bmp, targetWidth, targetHeight);
        }

        private static Bitmap AdjustAspectRatioWhenNeeded(Bitmap bmp, AspectRatio imageAspectRatio)
        {
            // A zero component gives no usable ratio, so the bitmap is returned unchanged.
            if (imageAspectRatio.Horizontal == 0 || imageAspectRatio.Vertical == 0)
            {
                return bmp;
            }

            var currentAspectRatio = new AspectRatio((uint)bmp.Width, (uint)bmp.Height);

            // The bitmap's own width:height is reduced by Abbreviate before the comparison, so a
            // match skips the resize.
            if (currentAspectRatio.Abbreviate() == imageAspectRatio)
            {
                return bmp;
            }

            var resizedImage = ResizeBitmapToAspectRatio(bmp, imageAspectRatio);
            // The replaced bitmap is disposed here, so the caller is left owning only the resized
            // one.
            bmp.Dispose();

            return resizedImage;
        }

        private static Bitmap ResizeBitmapTo(Image image, int targetWidth, int targetHeight)
        {
            var resizedBitmap = new Bitmap(targetWidth, targetHeight);

            using (var graphics = Graphics.FromImage(resizedBitmap))
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // The whole source is stretched into the target rectangle, so content is scaled to
                // the new shape rather than cropped.
                graphics.DrawImage(
                    image,
                    new Rectangle(0, 0, targetWidth, targetHeight),
                    new Rectangle(0, 0, image.Width, image.Height),
                    GraphicsUnit.Pixel);
            }

            // Property items are copied so the resized bitmap carries the same image metadata as
            // the source.
            foreach (var propertyItem in image.PropertyItems)
            {
                resizedBitmap.SetPropertyItem(propertyItem);
            }

            return resizedBitmap;
        }
    }
}
