/*
 * Forwards a replace-device request to the replace facade, which starts the replacement job for
 * the new device id with the chosen restore point, item types and item ids. The returned task
 * completes when the facade call does.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.RestorePoint;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.Private
{
    internal class ReplaceDeviceService : IReplaceDeviceService
    {
        private readonly IReplaceDeviceFacade replaceDeviceFacade;

        public ReplaceDeviceService(IReplaceDeviceFacade replaceDeviceFacade)
        {
            this.replaceDeviceFacade = replaceDeviceFacade;
        }

        public async Task ReplaceDeviceAsync(
            IdDto newDeviceId,
            RestorePointIdDto restorePointId,
            IList<RestorePointItemTypeDto> typesToRestore,
            IList<RestorePointItemIdDto> itemsToRestore,
            CancellationToken ct)
        {
            // Only the device id and item list are checked; restorePointId and typesToRestore are
            // passed on as given.
            Parameter.RequiresNotNull(newDeviceId);
            Parameter.RequiresNotNull(itemsToRestore);

            await replaceDeviceFacade.StartReplaceDeviceJobAsync(
                newDeviceId,
                restorePointId,
                typesToRestore,
                itemsToRestore,
                ct);
        }
    }
}
