using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.DeviceHandling.Devices.Dtos;
using ExternalApi.AcsApi.Video.CameraCore.Dtos;

namespace ExternalApi.AcsApi.Video.VirtualCamera
{
    /// <summary>
    /// Creates virtual cameras. The user-scoped overload takes an optional device id, which is why
    /// the token comes before it.
    /// </summary>
    [ServiceContract]
    public interface IVirtualCameraFacade
    {
        /// <summary>
        /// Adds a virtual camera.
        /// </summary>
        /// <param name="name">The cameras name.</param>
        /// <param name="userId">The id of the user requiring the camera.</param>
        /// <param name="ct">Cancellation token for the service call</param>
        /// <returns>The cameraId of the added virtual camera.</returns>
        Task<CameraIdDto> AddVirtualCameraAsync(
            string name,
            string userId,
            CancellationToken ct);

        /// <summary>
        /// Adds a virtual camera.
        /// </summary>
        /// <param name="cameraName">The cameras name.</param>
        /// <param name="userId">The id of the user requiring the camera.</param>
        /// <param name="deviceIdDto">The id of the camera</param>
        /// <param name="ct">Cancellation token for the service call</param>
        /// <returns>The cameraId of the added virtual camera.</returns>
        Task<CameraIdDto> AddVirtualCameraForUserAsync(
            string cameraName,
            string userId,
            CancellationToken ct,
            DeviceIdDto deviceIdDto = null);
    }
}
