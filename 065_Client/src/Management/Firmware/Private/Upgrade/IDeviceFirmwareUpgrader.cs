/*
 * Declares an internal contract for applying a sequence of firmware upgrades for an account,
 * asynchronously and with cancellation.
 */
using Client.Common.Firmware;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.Firmware.Private.Upgrade
{
    internal interface IDeviceFirmwareUpgrader
    {
        Task UpgradeAsync(IEnumerable<UpgradeInfo> upgrades, MyTelvonexAccountDto account, CancellationToken ct);
    }
}
