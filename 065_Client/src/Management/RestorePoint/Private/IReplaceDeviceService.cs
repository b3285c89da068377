/*
 * Replaces a device from a restore point asynchronously, restoring the given item types and
 * specific items onto the new device id, with cancellation.
 */
using WindowsClientApi.DeviceHandling.RestorePoint;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using System.Threading;
using WindowsClientApi.Common;
using System.Collections.Generic;

namespace Client.Management.RestorePoint.Private
{
    interface IReplaceDeviceService
    {
        Task ReplaceDeviceAsync(IdDto newDeviceId, RestorePointIdDto restorePointId,
            IList<RestorePointItemTypeDto> typesToRestore, IList<RestorePointItemIdDto> itemsToRestore, CancellationToken ct);
    }
}
