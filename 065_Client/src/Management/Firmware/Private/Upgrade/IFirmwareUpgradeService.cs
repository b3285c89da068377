/*
 * Contract for running a set of firmware upgrades asynchronously, which can be cancelled through
 * the token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.Firmware.Private.Upgrade
{
    using System.Collections.Generic;
    using Client.Common.Firmware;

    internal interface IFirmwareUpgradeService
    {
        Task UpgradeAsync(IEnumerable<UpgradeInfo> upgrades, CancellationToken ct);
    }
}
