/*
 * Reads the stored device warranty data synchronously and updates it asynchronously with
 * cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Client.Management.DeviceWarranty.Private.Data;

namespace Client.Management.DeviceWarranty.Private.StorageService
{
    internal interface IStorageService
    {
        List<DeviceData> TryGetDeviceWarrantyInfo();

        Task UpdateAsync(List<DeviceData> data, CancellationToken cancellationToken);
    }
}
