namespace Client.Common.Snapshots
{
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Snapshot cache service
    /// </summary>
    public interface ISnapshotCacheService
    {
        /// <summary>
        /// Start access to the service.
        /// </summary>
        void Start();

        /// <summary>
        /// Stop access to the service.
        /// </summary>
        void Stop();

        /// <summary>
        /// Get image from cache.
        /// </summary>
        /// <param name="cameraId">Id of the camera to get image for.</param>
        /// <returns>Null or the latest cached image.</returns>
        WriteableBitmap GetImageFromCache(CameraId cameraId);

        /// <summary>
        /// Add or update image in cache.
        /// </summary>
        /// <param name="cameraId">Camera id.</param>
        /// <param name="image">Image.</param>
        void AddOrUpdateCache(CameraId cameraId, WriteableBitmap image);
    }
}
