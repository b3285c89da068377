namespace Client.Common.Snapshots
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;

    using Client.Common.Cameras.Data;

    /// <summary>
    /// The still image shown for a camera while its stream is not running, kept per camera.
    /// </summary>
    public interface IPosterFrameService
    {
        /// <summary>
        /// The poster frame in the cache for the camera; null when there is none.
        /// </summary>
        PosterFrame GetCachedPosterFrame(CameraModel camera);

        /// <summary>
        /// Fetches a poster frame of the camera at the size last given by <see cref="UpdateSize"/> and caches it;
        /// null when none could be had.
        /// </summary>
        Task<PosterFrame> GetPosterFrameAsync(CameraModel camera);

        /// <summary>
        /// Remembers the size the camera's video is shown at; later fetches ask for that size.
        /// </summary>
        void UpdateSize(CameraModel camera, Size size);

        /// <summary>
        /// Fetches a new poster frame of the camera in the background.
        /// </summary>
        void UpdateCameraSnapshot(CameraModel camera);

        void RemoveFromCache(IEnumerable<CameraModel> cameras);
    }
}
