/*
 * Restores devices asynchronously from a list of restore requests, with cancellation.
 */
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
using System.Threading.Tasks;
using System.Threading;
using Telvonex.UI.Mvvm;
using System.Collections.Generic;

namespace Client.Management.RestorePoint.Private
{
    interface IRestoreDeviceService
    {
        Task RestoreDeviceAsync(IList<RestoreDeviceDto> restoreDeviceRequestDtos, CancellationToken ct);
    }
}
