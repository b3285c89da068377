using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Cameras;

namespace WindowsClientApi.VideoSourceHandling.ImageHealth
{
    /// <summary>
    /// Image health: the camera application that detects a blocked, blurred, redirected or underexposed image, and
    /// what it does (raise an alarm, notify mobile devices) for each camera.
    /// </summary>
    [ServiceContract]
    public interface IImageHealthFacade
    {
        Task<ImageHealthCameraSettingsDto> GetCameraSettingsAsync(CameraIdDto cameraId, CancellationToken ct);

        Task UpdateCameraSettingsAsync(CameraIdDto cameraId, ImageHealthCameraSettingsDto settings, CancellationToken ct);

        Task<bool> IsImageHealthSupportedAsync(CameraIdDto cameraId, CancellationToken ct);

        /// <summary>
        /// Starts the image health application on the device.
        /// </summary>
        Task StartAcapAsync(IdDto deviceId, CancellationToken ct);
    }
}
