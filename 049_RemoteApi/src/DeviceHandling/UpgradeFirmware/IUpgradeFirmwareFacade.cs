using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.UpgradeFirmware
{
    /// <summary>
    /// Firmware upgrades run as a job; the returned handle is used to follow it.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface IUpgradeFirmwareFacade
    {
        /// <summary>
        /// Upgrades a device to a specific firmware/apk version
        /// </summary>
        /// <param name="upgrades">List of upgrade instructions</param>
        /// <param name="ct">Cancellation token</param>
        Task<UpgradeJobHandleDto> CreateUpgradeJobAsync(IEnumerable<UpgradeDto> upgrades, CancellationToken ct);

        /// <summary>
        /// Starts the upgrades; firmware the server lacks is asked for from the client task with the given id.
        /// </summary>
        Task UpgradeFirmwareAsync(IReadOnlyList<UpgradeDto> upgrades, System.Guid clientTaskId, CancellationToken ct);
    }
}
