namespace WindowsClientApi.DeviceHandling.Firmware
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Firmware.Dtos;

    /// <summary>
    /// Firmware settings (status in Firmware view and synchronization states)
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IFirmwareSettingsFacade
    {
        /// <summary>
        /// Gets the firmware settings.
        /// </summary>
        /// <param name="serverId">The Image Server id.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A task.</returns>
        Task<FirmwareSettingsDto> GetFirmwareSettingsAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);

        /// <summary>
        /// The firmware settings of several servers, one per server asked for (the newer firmware settings page's call).
        /// </summary>
        Task<System.Collections.Generic.IReadOnlyList<FirmwareSettingsDto>> GetFirmwareSettingsAsync(System.Collections.Generic.IEnumerable<ServerIdDto> serverIds, System.Threading.CancellationToken ct);

        /// <summary>
        /// Sets the firmware settings.
        /// </summary>
        /// <param name="serverId">The Image Server id.</param>
        /// <param name="dto">The DTO.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Task.</returns>
        Task SetFirmwareSettingsAsync(ServerIdDto serverId, FirmwareSettingsDto dto, System.Threading.CancellationToken ct);
    }
}
