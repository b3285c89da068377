using System.Threading.Tasks;

using Client.Common.Cameras.Data;

namespace Client.Common.MediaStreaming
{
    /// <summary>
    /// Stored resolutions per camera in a form the media engine reads. Get returns null when the
    /// camera has none, so callers must check. RefreshAsync reports false on failure.
    /// </summary>
    public interface IStoredResolutionService
    {
        /// <summary>
        /// Returns resolutions in format readable by media engine.
        /// If no resolutions found for the given camera, null is returned.
        /// </summary>
        StoredResolutions Get(CameraModel camera);

        /// <summary>
        /// Tries to populate camera with new resolutions.
        /// </summary>
        /// <param name="camera">Camera to populate with new resolutions</param>
        /// <returns>
        /// true if getting resolutions was successful and camera communication center configuration contains new data.
        /// false is getting resolutions has failed.
        /// </returns>
        Task<bool> RefreshAsync(CameraModel camera);
    }
}
