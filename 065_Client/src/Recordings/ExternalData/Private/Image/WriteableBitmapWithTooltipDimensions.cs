/*
 * Pairs a bitmap held at one of the pooled sizes with the width and height to use for its tooltip.
 * The bitmap service sets these to the original image size, capped at the bitmap's own size.
 */
using System.Windows.Media.Imaging;

namespace Client.Recordings.ExternalData.Private.Image
{
    internal class WriteableBitmapWithTooltipDimensions
    {
        internal WriteableBitmapWithTooltipDimensions(WriteableBitmap storedImage, int tooltipWidth, int tooltipHeight)
        {
            this.StoredImage = storedImage;
            this.TooltipWidth = tooltipWidth;
            this.TooltipHeight = tooltipHeight;
        }

        public WriteableBitmap StoredImage { get; }
        public int TooltipWidth { get; }
        public int TooltipHeight { get; }
    }
}
