using Client.Common.AdvancedServerSettings.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Common.AdvancedServerSettings
{
    /// <summary>
    /// Reads the advanced settings of a server.
    /// </summary>
    public interface IAdvancedServerSettingsService
    {
        /// <summary>
        /// Returns only the settings that differ from their defaults, so an empty list means
        /// nothing has been changed.
        /// </summary>
        Task<List<AdvancedServerSetting>> GetAllModifiedAdvancedServerSettingsAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
