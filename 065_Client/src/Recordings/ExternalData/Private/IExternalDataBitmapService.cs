/*
 * Declares how raw image bytes become a pooled displayable bitmap, and how that bitmap is handed
 * back for reuse.
 */
using Client.Recordings.ExternalData.Private.Image;

namespace Client.Recordings.ExternalData.Private
{
    internal interface IExternalDataBitmapService
    {
        void ReleaseImage(WriteableBitmapWithTooltipDimensions writeableBitmap);
        bool TryGetImage(byte[] imageData, out WriteableBitmapWithTooltipDimensions writeableBitmap);
    }
}
