/*
 * Synchronizes a device list using an access token, optionally allowing devices to be pending. It
 * returns one of the DeviceSynchronizeResult outcomes and can be cancelled through the token.
 */
using Client.Management.DeviceWarranty.Private.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize
{
    internal interface IDeviceSynchronizeClient
    {
        Task<DeviceSynchronizeResult> TrySynchronizeDevicesAsync(
            IList<DeviceData> devices,
            string accessToken,
            bool allowDevicesToBePending,
            CancellationToken cancellationToken);
    }
}
