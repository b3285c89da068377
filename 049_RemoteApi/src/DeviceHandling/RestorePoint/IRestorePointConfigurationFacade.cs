namespace WindowsClientApi.DeviceHandling.RestorePoint
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// Restore points configuration
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IRestorePointConfigurationFacade
    {
        /// <summary>
        /// Gets the restore point configuration.
        /// </summary>
        /// <param name="serverId">The Image Server.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A task returned containing restore point settings.</returns>
        Task<RestorePointConfigurationDto> GetRestorePointConfigurationAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Sets the restore point configuration.
        /// </summary>
        /// <param name="configurationDto">Restore point settings.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A task.</returns>
        Task SetRestorePointConfigurationAsync(RestorePointConfigurationDto configurationDto, System.Threading.CancellationToken ct);
    }
}
