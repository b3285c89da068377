/*
 * Checks that the list of restore requests is not null, then passes it with the cancellation token
 * to the restore devices facade, which starts a restore devices job.
 */
namespace Client.Management.RestorePoint.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using WindowsClientApi.DeviceHandling.RestorePoint;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    internal class RestoreDeviceService : IRestoreDeviceService
    {
        private readonly IRestoreDevicesFacade restoreDeviceFacade;

        public RestoreDeviceService(IRestoreDevicesFacade restoreDeviceFacade)
        {
            this.restoreDeviceFacade = restoreDeviceFacade;
        }

        public async Task RestoreDeviceAsync(IList<RestoreDeviceDto> restoreDeviceDtos, CancellationToken ct)
        {
            // A null list is rejected here, before the facade is called.
            Parameter.RequiresNotNull(restoreDeviceDtos);
            await this.restoreDeviceFacade.StartRestoreDevicesJobAsync(restoreDeviceDtos, ct);
        }
    }
}
