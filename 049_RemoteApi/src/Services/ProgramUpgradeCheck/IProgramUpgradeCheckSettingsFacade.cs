/*
 * Declares a service contract to read and change one server's upgrade-check setting and to report
 * that a version check has run, with each call asynchronous and cancellable.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.ProgramUpgradeCheck
{
    [ServiceContract]
    public interface IProgramUpgradeCheckSettingsFacade
    {
        Task<ProgramUpgradeCheckSettingsDto> GetProgramUpgradeSettingsAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetProgramUpgradeSettingsAsync(ServerIdDto serverId, CheckForUpgradeIntervalDto dto, CancellationToken ct);

        Task VersionCheckPerformedAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
