using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.AdvancedConfiguration.Dtos;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.AdvancedConfiguration
{
    /// <summary>
    /// Interface for advanced server settings
    /// </summary>
    [ServiceContract]
    public interface IAdvancedServerSettingsFacade
    {
        /// <summary>
        /// Saves all the advanced server settings in the AdvancedServerSettingsDto parameter.
        /// </summary>
        /// <param name="advancedServerSettingsDto">Instance of AdvancedServerSettingsDto</param>
        /// <param name="ct">Cancellationtoken</param>
        Task SetAdvancedServerSettingsAsync(AdvancedServerSettingsDto advancedServerSettingsDto, CancellationToken ct);

        /// <summary>
        /// Fetches advanced server settings.
        /// </summary>
        /// <param name="serverId">Instance of ServerIdDto, containing the server ID for the server in quesion.</param>
        /// <param name="ct">Cancellationtoken</param>
        Task<AdvancedServerSettingsDto> GetAdvancedServerSettingsAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// The advanced settings of a server that differ from their defaults.
        /// </summary>
        Task<IReadOnlyList<AdvancedServerSettingDto>> GetModifiedAdvancedServerSettingsAsync(ServerIdDto serverId, CancellationToken ct);

        Task<AddAdvancedServerSettingResultDto> TryModifySettingAsync(ServerIdDto serverId, string setting, string value, CancellationToken ct);

        Task ResetToDefaultAsync(ServerIdDto serverId, IEnumerable<string> settings, CancellationToken ct);
    }
}
