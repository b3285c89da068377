using WindowsClientApi.Video.MotionDetection;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Client.Common;
using Client.Common.Cameras.Data;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Cameras.MotionDetection
{
    /// <summary>
    /// Finds which motion detection version each camera uses.
    /// </summary>
    public interface IMotionDetectionTypeService
    {
        /// <summary>
        /// Gets motion detection types grouped by cameraId.
        /// </summary>
        /// <param name="cameraModels">Cameras to get motion detection types for</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns></returns>
        Task<Dictionary<CameraId, MotionDetectionVersionDto>> GetMotionDetectionTypesAsync(IReadOnlyList<CameraModel> cameraModels, CancellationToken ct = default);
    }
}
