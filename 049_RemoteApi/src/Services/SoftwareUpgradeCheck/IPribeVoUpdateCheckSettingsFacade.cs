using WindowsClientApi.Common.ServerManagement;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Services.SoftwareUpgradeCheck
{
    /// <summary>
    /// Reads and changes a server's PribeVo update check settings, and records that a check was performed.
    /// </summary>
    [ServiceContract]
    public interface IPribeVoUpdateCheckSettingsFacade
    {
        Task<PribeVoUpdateCheckSettingsDto> GetSoftwareUpgradeSettingsAsync(ServerIdDto serverId, CancellationToken ct);
        Task SetSoftwareUpgradeSettingsAsync(ServerIdDto serverId, CheckForPribeVoUpdateIntervalDto dto, CancellationToken ct);
        Task VersionCheckPerformedAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
