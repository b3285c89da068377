/*
 * Converts external image bytes into WPF bitmaps at one of nine fixed sizes and keeps a pool of
 * released bitmaps for each size. TryGetImage decodes the bytes and picks the allowed size closest
 * in aspect ratio. It then letterboxes the image into that size, takes a pooled bitmap of the same
 * size if one is free, and fills it on the UI thread. ReleaseImage returns a bitmap to the pool
 * for its size. The pool dictionary is only touched inside the guard's Read and Write callbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media.Imaging;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Common;

namespace Client.Recordings.ExternalData.Private.Image
{
    [SingleInstance]
    internal class ExternalDataBitmapService : IExternalDataBitmapService
    {
        /// <summary>
        /// Added to a size's width before dividing by its height, which gives the upper
        /// aspect-ratio bound for that size.
        /// </summary>
        private const int ImageSizeMidpointNumber = 70;

        private readonly List<Size> allowedImageSizes;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Maps each allowed size to the released bitmaps of that size awaiting reuse. The keys are
        /// fixed at construction.
        /// </summary>
        private readonly Guard<Dictionary<Size, HashSet<WriteableBitmap>>> unloadedImagesByAllowedDimensions = new Guard<Dictionary<Size, HashSet<WriteableBitmap>>>();

        private readonly Size size640X640 = new Size(640, 640);
        private readonly Size size640X500 = new Size(640, 500);
        private readonly Size size640X360 = new Size(640, 360);
        private readonly Size size640X220 = new Size(640, 220);
        private readonly Size size640X80 = new Size(640, 80);
        private readonly Size size80X640 = new Size(80, 640);
        private readonly Size size220X640 = new Size(220, 640);
        private readonly Size size360X640 = new Size(360, 640);
        private readonly Size size500X640 = new Size(500, 640);

        public ExternalDataBitmapService(IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;

            allowedImageSizes = new List<Size>
            {
                size640X640, 
                size640X500, 
                size640X360, 
                size640X220,
                size640X80, 
                size80X640, 
                size220X640, 
                size360X640, 
                size500X640
            };

            // Pre-seeding every allowed size means a lookup by any of these sizes finds a set.
            this.unloadedImagesByAllowedDimensions.Write(images =>
            {
                foreach (var dimension in this.allowedImageSizes)
                {
                    images.Add(dimension, new HashSet<WriteableBitmap>());
                }
            });
        }

        public void ReleaseImage(WriteableBitmapWithTooltipDimensions writeableBitmap)
        {
            if (writeableBitmap is null)
            {
                return;
            }

            // Bitmaps whose pixel size is not one of the allowed sizes are silently left out of
            // the pool.
            this.unloadedImagesByAllowedDimensions.Write(images =>
            {
                var imageDimensions = new Size(writeableBitmap.StoredImage.PixelWidth, writeableBitmap.StoredImage.PixelHeight);

                if (images.ContainsKey(imageDimensions))
                {
                    images[imageDimensions].Add(writeableBitmap.StoredImage);
                }
            });

            Log.Debug($"Unloaded images count after adding writeableBitmap: {GetUnloadedImagesCount()}");
        }

        public bool TryGetImage(byte[] imageData, out WriteableBitmapWithTooltipDimensions writeableBitmap)
        {
            writeableBitmap = null;

            // The decoded source is disposed after conversion because the resize step works on a
            // separate copy. Undecodable bytes make the Bitmap constructor throw rather than
            // produce a false result.
            using (var convertedImage = imageData.ToBitmap())
            {
                if (convertedImage != null)
                {
                    writeableBitmap = this.UpdateOrCreateWritableBitmap(convertedImage);
                }
            }

            return writeableBitmap != null;
        }

        private WriteableBitmapWithTooltipDimensions UpdateOrCreateWritableBitmap(Bitmap originalImage)
        {
            var closestSupportedSize = this.FindClosestSupportedSize(originalImage);
            var finalImageWidth = closestSupportedSize.Width;
            var finalImageHeight = closestSupportedSize.Height;
            // Resizing runs on the caller's thread. Only creating or filling the WriteableBitmap
            // is dispatched to the UI thread.
            var resizedImage = originalImage.ResizeImage(finalImageWidth, finalImageHeight);

            WriteableBitmap writableBitmapToReuse = null;

            this.unloadedImagesByAllowedDimensions.Write(images =>
            {
                var resizedImageDimensions = resizedImage.Size;

                // Takes any one bitmap of the matching size and removes it inside the same write,
                // so two requests cannot receive the same pooled bitmap.
                if (images.TryGetValue(resizedImageDimensions, out var loadedPortionWriteableBitmaps) &&
                    !loadedPortionWriteableBitmaps.IsEmpty())
                {
                    writableBitmapToReuse = loadedPortionWriteableBitmaps.FirstOrDefault();
                    images[resizedImageDimensions].Remove(writableBitmapToReuse);

                    Log.Debug($"Unloaded images count after reusing writeableBitmap: {GetUnloadedImagesCount()}");
                }
            });

            // The tooltip size is the original size capped per axis at the chosen size. For
            // example, 300x200 into 640x500 stays 300x200, while 1280x720 gives 640x500.
            var tooltipWidth = originalImage.Width < finalImageWidth ? originalImage.Width : finalImageWidth;
            var tooltipHeight = originalImage.Height < finalImageHeight ? originalImage.Height : finalImageHeight;

            var convertedWriteableBitmap = this.dispatcherService.DispatchOnUIThread(() => new WriteableBitmapWithTooltipDimensions(resizedImage.ToWriteableBitmap(writableBitmapToReuse), tooltipWidth, tooltipHeight));
            // The resized copy is disposed only after the dispatched call has returned its result.
            resizedImage.Dispose();
            return convertedWriteableBitmap;
        }

        /// <summary>
        /// Sizes are walked in width-ascending, height-descending order, and the first size whose
        /// bound is at least the image's aspect ratio wins.
        /// </summary>
        private Size FindClosestSupportedSize(Bitmap bitmap)
        {
            var originalAspectRatio = (float)bitmap.Width / (float)bitmap.Height;

            var sortedSizes = this.allowedImageSizes
                                  .OrderBy(s => s.Width)
                                  .ThenByDescending(s => s.Height)
                                  .ToList();

            double previousMidpoint = 0;

            foreach (var size in sortedSizes)
            {
                // The bounds in sorted order are 0.23, 0.45, 0.67, 0.89, 1.11, 1.42, 1.97, 3.23
                // and 8.88. A 1280x720 image (1.78) therefore falls in (1.42, 1.97] and gets
                // 640x360, and a square image gets 640x640.
                var currentMidpoint = Math.Round((float)(size.Width + ImageSizeMidpointNumber) / (float)size.Height, 2);

                if (originalAspectRatio > previousMidpoint && originalAspectRatio <= currentMidpoint)
                {
                    return size;
                }

                previousMidpoint = currentMidpoint;
            }

            // Aspect ratios above 8.88 fall through to the last sorted size, 640x80.
            return sortedSizes.Last();
        }

        /// <summary>
        /// Builds per-size and total counts of pooled bitmaps for debug logging, reading the pool
        /// under the guard.
        /// </summary>
        private string GetUnloadedImagesCount()
        {
            var unloadedImagesCount = this.unloadedImagesByAllowedDimensions.Read(images =>
            {
                var builder = new System.Text.StringBuilder();
                foreach (var kvp in images)
                {
                    builder.Append($"{kvp.Key}: {kvp.Value.Count}, ");
                }

                builder.Append($"Total: {images.Values.Sum(v => v.Count)}");
                return builder.ToString();
            });

            return unloadedImagesCount;
        }
    }
}
