namespace Client.Common.WritableBitmapPool
{
  using System.Drawing;
  using System.Windows.Media.Imaging;

  /// <summary>
  /// Pool of reusable WriteableBitmaps. Each bitmap obtained here is expected to come back through
  /// ReleaseImage.
  /// </summary>
  public interface IWritableBitmapPoolService
  {
    /// <summary>
    /// Release a WriteableBitmap and return it to the resource pool
    /// </summary>
    /// <param name="writeableBitmap">WriteableBitmap to return</param>
    void ReleaseImage(WriteableBitmap writeableBitmap);

    /// <summary>
    /// Check if there is a free bitmap in the pool and put the image data the bitmap, if there no free bitmap throw WritableBitmapOutOfBoundsException exception
    /// </summary>
    /// <param name="imageData">byte[] with image data used to update the free bitmap</param>
    /// <param name="resizedWriteableBitmap">free bitmap</param>
    /// <returns>true if free bitmap is found</returns>
    /// <exception cref="WritableBitmapOutOfBoundsException">if free bitmap is not found</exception>
    bool TryGetImageOrThrow(byte[] imageData, out ResizedWriteableBitmap resizedWriteableBitmap);

    /// <summary>
    /// Check if there is a free bitmap in the pool and put the image data the bitmap
    /// </summary>
    /// <param name="bitmap">Bitmap from .NET</param>
    /// <param name="resizedWriteableBitmap">free bitmap</param>
    /// <returns>true if free bitmap is found</returns>
    bool TryGetImage(Bitmap bitmap, out ResizedWriteableBitmap resizedWriteableBitmap);

    /// <summary>
    /// Check if there is a free bitmap in the pool and put the image data the bitmap
    /// </summary>
    /// <param name="bitmap">Bitmap from .NET</param>
    /// <param name="writeableBitmap">free bitmap</param>
    /// <returns>true if free bitmap is found</returns>
    bool TryGetImage(Bitmap bitmap, out WriteableBitmap writeableBitmap);
  }
}
