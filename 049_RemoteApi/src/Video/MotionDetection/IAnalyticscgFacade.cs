using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Video.Cameras;

namespace WindowsClientApi.Video.MotionDetection
{
    /// <summary>
    /// The analytics (motion and object detection) application on cameras: upgrade, scenarios and settings pages.
    /// </summary>
    [ServiceContract]
    public interface IAnalyticscgFacade
    {
        /// <summary>
        /// Upgrades the cameras' motion detection; each camera with true when it succeeded.
        /// </summary>
        Task<IReadOnlyList<(CameraIdDto, bool)>> UpgradeAsync(IReadOnlyList<CameraIdDto> cameraIds, CancellationToken ct);

        /// <summary>
        /// The address (relative to the camera) of the camera's motion settings page.
        /// </summary>
        Task<Uri> GetMotionSettingsDocumentUriAsync(CameraIdDto cameraId, CancellationToken ct);

        /// <summary>
        /// The address (relative to the camera) of the camera's object detection settings; null when the camera has
        /// none.
        /// </summary>
        Task<Uri> GetObjectDetectionSettingsUriSubPathAsync(CameraIdDto cameraId, CancellationToken ct);

        /// <summary>
        /// Whether an object detection scenario can be added on each camera.
        /// </summary>
        Task<IReadOnlyList<(CameraIdDto CameraId, ObjectDetectionSupportResult SupportResult)>> CanAddObjectDetectionScenarioAsync(IReadOnlyList<CameraIdDto> cameraIds, CancellationToken ct);

        /// <summary>
        /// Adds an object detection scenario on the camera.
        /// </summary>
        Task<ObjectDetectionResultCode> AddObjectDetectionScenarioAsync(CameraIdDto cameraId, CancellationToken ct);
    }
}
