namespace WindowsClientApi.DeviceHandling.RestorePoint
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// Replace device facade
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IReplaceDeviceFacade
    {
        /// <summary>
        /// Starts the replace device job.
        /// </summary>
        /// <param name="newDeviceId">The new device id.</param>
        /// <param name="restorePointId">The replacement source to use. Either a restore point id or a device id. If this parameter is null
        /// the latest restore point will be used</param>
        /// <param name="typesToRestore">The types to restore.</param>
        /// <param name="itemsToRestore">The items to restore.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task StartReplaceDeviceJobAsync(IdDto newDeviceId, RestorePointIdDto restorePointId, IList<RestorePointItemTypeDto> typesToRestore, IList<RestorePointItemIdDto> itemsToRestore, System.Threading.CancellationToken ct);

        /// <summary>
        /// The devices of the device's server that can replace it, the device itself included.
        /// </summary>
        Task<IReadOnlyList<WindowsClientApi.DeviceHandling.Devices.ManageableDeviceDto>> GetCompatibleDevicesAsync(IdDto deviceId);

        /// <summary>
        /// Puts the new cameras in the views in place of the old ones, on the server.
        /// </summary>
        Task ReplaceDeviceAsync(WindowsClientApi.Common.ServerManagement.ServerIdDto serverId, IReadOnlyList<ReplaceCameraViewSelectionInfoDto> cameraViews);
    }
}
