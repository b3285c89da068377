namespace WindowsClientApi.DeviceHandling.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.LongRunning;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Firmware.Dtos;

    /// <summary>
    /// Firmware handling API.
    /// This is to be used to get an overview about synchronized firmwares.
    /// There is also the ability to update the list of firmwares that should be synchronized.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface IFirmwareFacade
    {
        /// <summary>
        /// Makes the server's files of the given firmwares ready to be fetched; one export per firmware.
        /// </summary>
        Task<IEnumerable<ExportFirmwareDto>> MakeFirmwareFileAvailableAsync(IList<IdDto> firmwareIds, System.Threading.CancellationToken ct);

        /// <summary>
        /// Create a client job handler to export Firmwares.
        /// </summary>
        /// <remarks>
        /// Handling of job status messages are not yet implemented, thus the returned Task is completed with the ClientJobHandle object.
        /// </remarks>
        /// <param name="cameraModelFirmwareIds">The camera model firmware IDs.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A client job handle.</returns>
        Task<ClientJobHandleDto> CreateExportFirmwaresJobAsync(IEnumerable<IdDto> cameraModelFirmwareIds, System.Threading.CancellationToken ct);

        /// <summary>
        /// Update the firmware list for the specified servers. This should
        /// be used to tell the <paramref name="serverIds"/> which are firmwares in the system.
        /// The list of <paramref name="downloadableFirmwareDtos"/> will be obtained offline and
        /// later transferred to the servers using this method.
        /// The system scales to 600 servers if <paramref name="serverIds"/> is set to null otherwise concurrency is limited to
        /// to 20 servers per 5 seconds.
        /// </summary>
        /// <param name="serverIds">The server ids to update.</param>
        /// <param name="downloadableFirmwareDtos">The downloadable firmwares that will be sent to the Image Servers.</param>
        /// <param name="updatedTime">The updated time.</param>
        /// <param name="isOnline">The is Online.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        /// <remarks>isOnline is used for per server download of firmwares to server disk. </remarks>
        Task UpdateFirmwareListAsync(IEnumerable<ServerIdDto> serverIds, IEnumerable<DownloadableFirmwareDto> downloadableFirmwareDtos, DateTime updatedTime, bool isOnline, System.Threading.CancellationToken ct);

        /// <summary>
        /// Hands the firmware catalogue (as of updatedTime) to the servers; forcePushAndUpdate sends it even when a
        /// server's list is newer.
        /// </summary>
        Task UpdateFirmwareListAsync(IEnumerable<ServerIdDto> serverIds, IEnumerable<FirmwareInfoDto> firmwareInfoDtos, DateTime updatedTime, System.Threading.CancellationToken ct, bool forcePushAndUpdate = false);

        /// <summary>
        /// Gets the firmwares available for a camera on the specified Image Server.
        /// </summary>
        /// <remarks>
        /// All client overloads use a default camera request start index if the cameraRequestStartIndex parameter is not specified.
        /// This is to maintain backwards compatibility of the module.
        /// </remarks>
        /// <param name="serverIds">The server ids to obtain firmwares from.</param>
        /// <param name="models">The *models* (not devices) where latest firmware is needed.</param>
        /// <param name="includeObsolete">if set to <c>true</c> to include obsolete firmwares.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A list of firmwares.</returns>
        Task<IEnumerable<LatestFirmwaresDto>> GetFirmwaresAsync(IEnumerable<ServerIdDto> serverIds, IEnumerable<ModelDto> models, bool includeObsolete, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets the devices with new firmware At Disk on the given Image Server.
        /// </summary>
        /// <param name="serverIds">The server ids to obtain firmwares from.</param>
        /// <returns>A list of DeviceIdDto.</returns>
        Task<IEnumerable<IdDto>> GetDevicesWithNewFirmwareAsync(IEnumerable<ServerIdDto> serverIds);

        /// <summary>
        /// Gets the latest update times for all the Image Servers.
        /// </summary>
        /// <param name="serverId">The Image Server ID.</param>
        /// <remarks>
        /// When <paramref name="serverId"/> is not provided, times for all servers will be returned.
        /// </remarks>
        /// <returns>Latest update time for all Image Servers.</returns>
        Task<IEnumerable<DateTime?>> GetLatestUpdateTimesAsync(ServerIdDto serverId);

        /// <summary>
        /// As above, cancellable (the newer firmware settings page's call).
        /// </summary>
        Task<IEnumerable<DateTime?>> GetLatestUpdateTimesAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);
    }
}
