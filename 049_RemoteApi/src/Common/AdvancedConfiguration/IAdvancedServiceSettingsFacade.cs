namespace WindowsClientApi.Common.AdvancedConfiguration
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.AdvancedConfiguration.Dtos;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Provides services for advanced service configuration
    /// </summary>
    [ServiceContract]
    public interface IAdvancedServiceSettingsFacade
    {
        /// <summary>
        /// Set the <see cref="AdvancedServiceSettingsDto"/>
        /// </summary>
        /// <param name="advancedServiceSettingsDto"><see cref="AdvancedServiceSettingsDto"/></param>
        /// <param name="ct"><see cref="CancellationToken"/></param>
        Task SetAdvancedServiceSettingsAsync(AdvancedServiceSettingsDto advancedServiceSettingsDto, CancellationToken ct);

        /// <summary>
        /// Get the <see cref="AdvancedServiceSettingsDto"/>
        /// </summary>
        /// <param name="serverId"><see cref="ServerIdDto"/></param>
        /// <param name="ct"><see cref="CancellationToken"/></param>
        Task<AdvancedServiceSettingsDto> GetAdvancedServiceSettingsAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
