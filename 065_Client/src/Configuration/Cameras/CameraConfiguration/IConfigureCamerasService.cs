using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.CameraConfiguration
{
    /// <summary>
    /// Service for configuring cameras.
    /// </summary>
    public interface IConfigureCamerasService
    {
        /// <summary>
        /// Edit configuration of the cameras.
        /// </summary>
        /// <param name="owner">The owner of the edit dialog.</param>
        /// <param name="camerasToEdit">The cameras to configure.</param>
        /// <returns>Returns a collection with the result for each updated camera.</returns>
        Task<IList<CameraResultDto>> EditAsync(IViewModelBase owner, IList<CameraConfigDto> camerasToEdit);

        /// <summary>
        /// Deletes the configuration of the cameras.
        /// </summary>
        /// <param name="owner">The owner of the message dialog.</param>
        /// <param name="cameras">The cameras to delete.</param>
        Task DeleteAsync(IViewModelBase owner, IList<CameraConfigDto> cameras);

        /// <summary>
        /// Gets the capabilities of camera triggers.
        /// </summary>
        /// <param name="serverId">The server which to ask the capabilities.</param>
        /// <param name="shouldFlushCapabilities">If <see langword="true"/>, then the cached capabilities will be flushed.</param>
        /// <param name="ct">The cancellation token.</param>
        Task<IList<CameraTriggerCapabilitiesDto>> GetCameraTriggerCapabilitiesAsync(ServerId serverId, bool shouldFlushCapabilities, CancellationToken ct);

        /// <summary>
        /// Retrieves the device triggers of the device.
        /// </summary>
        /// <param name="serverId">The server id of the device.</param>
        /// <param name="shouldFlushCapabilities">If <see langword="true"/>, then the cached capabilities will be flushed.</param>
        /// <param name="ct">The cancellation token.</param>
        Task<IList<DeviceTriggerCapabilitiesDto>> GetDeviceTriggerCapabilitiesAsync(ServerId serverId, bool shouldFlushCapabilities, CancellationToken ct);

        /// <summary>
        /// Retrieves the device actions of the device.
        /// </summary>
        /// <param name="serverId">The server id of the device.</param>
        /// <param name="ct">The cancellation token.</param>
        Task<IList<DeviceActionCapabilitiesDto>> GetDeviceActionCapabilitiesAsync(ServerId serverId, CancellationToken ct);
    }

    /// <summary>
    /// An operation which adds and/or edits a camera.
    /// </summary>
    /// <param name="owner">The owner of this operation.</param>
    /// <param name="cameras">The camera configuration to add or edit.</param>
    /// <returns>The result of the operation.</returns>
    public delegate Task<IList<CameraResultDto>> AddEditCameraOperation(Window owner, IList<CameraConfigDto> cameras);
}
