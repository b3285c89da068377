using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.DebugLogging
{
    /// <summary>
    /// Reads and changes a server's debug log settings.
    /// </summary>
    [ServiceContract]
    public interface IDebugLogSettingsFacade
    {
        Task<DebugLogSettingsDto> GetDebugLogSettingsAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetDebugLogSettingsAsync(DebugLogSettingsUpdateDto settings, CancellationToken ct);
    }
}
