/*
 * Declares the calls that read and set how often a server checks for software upgrades. Setting
 * takes only a CheckForUpgradeIntervalDto, and VersionCheckPerformedAsync sends nothing but the
 * server id.
 */
using WindowsClientApi.Common.ServerManagement;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Services.SoftwareUpgradeCheck
{
    [ServiceContract]
    public interface ISoftwareUpgradeCheckSettingsFacade
    {
        Task<SoftwareUpgradeCheckSettingsDto> GetSoftwareUpgradeSettingsAsync(ServerIdDto serverId, CancellationToken ct);
        Task SetSoftwareUpgradeSettingsAsync(ServerIdDto serverId, CheckForUpgradeIntervalDto dto, CancellationToken ct);
        Task VersionCheckPerformedAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
