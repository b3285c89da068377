using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Video.Cameras;

namespace WindowsClientApi.Video.MotionDetection
{
    /// <summary>
    /// The motion detection version of cameras and their upgrade from legacy motion detection.
    /// </summary>
    [ServiceContract]
    public interface IMotionDetectionConfigurationFacade
    {
        /// <summary>
        /// The motion detection version of each camera.
        /// </summary>
        Task<IReadOnlyList<(CameraIdDto, MotionDetectionVersionDto)>> GetMotionDetectionVersionAsync(IReadOnlyList<CameraIdDto> cameraIds, CancellationToken ct = default);

        /// <summary>
        /// The cameras, of those given, whose motion detection can be upgraded.
        /// </summary>
        Task<IReadOnlyList<CameraIdDto>> GetUpgradableCamerasAsync(IReadOnlyList<CameraIdDto> cameraIds, CancellationToken ct = default);

        /// <summary>
        /// The other cameras (id and name) of the devices of the given cameras, which an upgrade changes too.
        /// </summary>
        Task<IReadOnlyList<(CameraIdDto cameraIdDto, string cameraName)>> GetCameraIdsMissingFromDevicesAsync(IReadOnlyList<CameraIdDto> cameraIds, CancellationToken ct = default);
    }
}
