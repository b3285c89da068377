/*
 * Waits asynchronously until every given MAC address is present in the device cache's collection.
 * It wakes on each collection change and at least once per second. The change handler releases a
 * semaphore of capacity one, so a burst of changes collapses into a single wake-up. The loop then
 * re-checks the whole list. Cancellation ends the wait quietly without throwing to the caller.
 */
using Telvonex.Core.Logging;
using Client.Management.DeviceManagement.List.DeviceList;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.ExportImport.Internal.Import
{
    internal class DeviceAtUiWaiter : IDeviceAtUiWaiter
    {
        private readonly IDeviceCache deviceCache;
        /// <summary>
        /// Created at the start of each wait and cleared in finally; the handler does nothing while
        /// it is null.
        /// </summary>
        private SemaphoreSlim devicesCollectionChangedSignal;

        public DeviceAtUiWaiter(IDeviceCache deviceCache)
        {
            this.deviceCache = deviceCache;
        }

        public async Task WaitUntilDevicesShowUpInClientUiAsync(List<string> macAddresses, CancellationToken ct)
        {
            try
            {
                devicesCollectionChangedSignal = new SemaphoreSlim(0, 1);
                deviceCache.Devices.CollectionChanged += DevicesCollectionChanged;
                while (!ct.IsCancellationRequested)
                {
                    // Returns after a change or after one second, so the check below runs at least
                    // once a second even when no events arrive.
                    await devicesCollectionChangedSignal.WaitAsync(TimeSpan.FromSeconds(1), ct);
                    if (AllDeviceIsInUi(macAddresses))
                        return;
                }
                return; //cancel
            }
            catch (OperationCanceledException)
            {
                return; //just return out of here
            }
            finally
            {
                deviceCache.Devices.CollectionChanged -= DevicesCollectionChanged;
                devicesCollectionChangedSignal = null;
            }
        }

        private void DevicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                devicesCollectionChangedSignal?.Release();
            }
            catch (SemaphoreFullException)
            {
                Log.Debug("SemaphoreFullException");
            }
        }

        private bool AllDeviceIsInUi(List<string> macAddressesToCheck)
        {
            var devices = deviceCache.Devices
                .Select(x => x.MacAddress)
                .ToList();
            // Sorting lets BinarySearch look up each MAC quickly; both use the same default string
            // comparer, so lookups match the sort order.
            devices.Sort();

            // An empty input list returns true at once; any MAC with a negative search result,
            // meaning not found, fails the whole check.
            foreach (var mac in macAddressesToCheck)
            {
                var result = devices.BinarySearch(mac);
                if (result < 0)
                    return false;
            }
            return true;
        }
    }
}
