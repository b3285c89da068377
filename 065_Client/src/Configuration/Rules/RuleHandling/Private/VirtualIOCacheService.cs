/*
 * Caches, per device id, the list of virtual I/O ports already in use, so rule editing can tell
 * which ports are still free. Lists are never changed in place: each edit copies the list, changes
 * the copy and swaps it in with TryUpdate against the old reference, so a concurrent swap makes
 * the edit fail and only log. SetInitialDevicePort records the device and port a rule started
 * with, and UpdateOccupiedPort uses that to release the old port when the rule moves to another
 * device. ClearCache resets both the entries and that record. Port view models are built by
 * IVirtualIOService.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Configuration.Rules.RuleHandling.UI.Actions;

namespace Client.Configuration.Rules.RuleHandling.Private
{
    [SingleInstance]
    internal class VirtualIOCacheService : IVirtualIOCacheService
    {
        private readonly IVirtualIOService virtualIOService;
        private ConcurrentDictionary<int, IList<int>> virtualIOCache;
        /// <summary>
        /// (-1, -1) means no edit is being tracked; any other value is the device id and port as
        /// they were when editing began.
        /// </summary>
        private (int Item1, int Item2) devicePortBeingEdited;

        public VirtualIOCacheService(IVirtualIOService virtualIOService)
        {
            this.virtualIOService = virtualIOService;
            virtualIOCache = new ConcurrentDictionary<int, IList<int>>();
            devicePortBeingEdited = (-1, -1);
        }

        public void AddOccupiedPort(int deviceId, int port)
        {
            if (virtualIOCache.TryGetValue(deviceId, out var portList))
            {
                // A duplicate port is ignored with a warning, so a device's list holds each port
                // at most once through this method.
                if (portList.Contains(port))
                {
                    Log.Warn($"Port '{port}' was already added to {nameof(deviceId)} in cache.");
                    return;
                }

                var updatedPortList = portList.ToList();
                updatedPortList.Add(port);

                // Example: cache {5: [1, 2]}, AddOccupiedPort(5, 3) swaps in [1, 2, 3]. If another
                // thread replaced device 5's list after it was read, the swap fails and port 3 is
                // not added.
                if (!virtualIOCache.TryUpdate(deviceId, updatedPortList, portList))
                {
                    Log.Warn($"Failed to add port: '{port}' on device: '{deviceId}'.");
                }

                return;
            }

            // A device not yet cached gets a one-port list; TryAdd fails only if another thread
            // added the device in between.
            if (!virtualIOCache.TryAdd(deviceId, new List<int> { port }))
            {
                Log.Warn($"Failed to add port: '{port}' on device: '{deviceId}'.");
            }
        }

        public void PopulateCache(IReadOnlyDictionary<int, IList<int>> occupiedPortsOnDevices)
        {
            // Unlike ClearCache, this leaves devicePortBeingEdited alone. The caller's lists are
            // stored as given, not copied.
            virtualIOCache.Clear();

            foreach (var occupiedPortsOnDevice in occupiedPortsOnDevices)
            {
                if (!virtualIOCache.TryAdd(occupiedPortsOnDevice.Key, occupiedPortsOnDevice.Value))
                {
                    Log.Warn($"Failed to add device '{occupiedPortsOnDevice.Key}' when trying to populate '{nameof(virtualIOCache)}'.");
                }
            }
        }

        public void UpdateOccupiedPort(int deviceId, int newPort, int oldPort)
        {
            // This path runs only when a start point was recorded and the rule now targets a
            // different device. Example: SetInitialDevicePort(2, 7) then UpdateOccupiedPort(4, 9,
            // 7) removes 7 from device 2, clears the record and adds 9 to device 4; oldPort is not
            // used here.
            if (deviceId != devicePortBeingEdited.Item1
                && devicePortBeingEdited is not { Item1: -1, Item2: -1 })
            {
                RemovePortFromDevice(devicePortBeingEdited.Item1, devicePortBeingEdited.Item2);
                devicePortBeingEdited = (-1, -1);
                AddOccupiedPort(deviceId, newPort);
                return;
            }

            // Same device, or no start point recorded: replace oldPort with newPort inside that
            // device's list.
            if (virtualIOCache.TryGetValue(deviceId, out var portList))
            {
                // If oldPort is absent, the list stays as it is and newPort is not added.
                if (!portList.Contains(oldPort))
                {
                    Log.Warn($"Port '{oldPort}' was not found when trying to edit {nameof(deviceId)} in cache.");
                    return;
                }

                var updatedPortList = portList.ToList();
                // List.Remove drops only the first match; newPort goes to the end of the list.
                updatedPortList.Remove(oldPort);
                updatedPortList.Add(newPort);

                if (!virtualIOCache.TryUpdate(deviceId, updatedPortList, portList))
                {
                    Log.Warn($"Failed to update port: '{oldPort}' on device: '{deviceId}'.");
                }

                return;
            }

            Log.Warn($"{nameof(deviceId)} not found in cache.");
        }

        public IReadOnlyList<VirtualPortViewModel> GetVirtualPortModelListFromCache(int deviceId)
        {
            // The cached list is copied into a List<int> because IList<int> does not implement
            // IReadOnlyList<int>. An uncached device yields an empty list, so every port shows as
            // available.
            return virtualIOService.GetVirtualPortModelList(new List<int>(GetOccupiedPortsOnDevice(deviceId)));
        }

        public IList<int> GetOccupiedPortsOnDevice(int deviceId)
        {
            if (virtualIOCache.TryGetValue(deviceId, out var occupiedPorts))
            {
                return occupiedPorts;
            }

            Log.Warn($"Failed to get occupied ports on device: '{deviceId}'.");
            // The empty array is fixed-size; adding to the returned list would throw
            // NotSupportedException.
            return System.Array.Empty<int>();
        }

        public bool IsCacheEmpty()
        {
            return virtualIOCache.IsEmpty;
        }

        public void RemovePortFromDevice(int deviceId, int port)
        {
            if (virtualIOCache.TryGetValue(deviceId, out var portList))
            {
                // An already empty list removes the whole device entry. A removal that empties the
                // list keeps the entry until a later call finds it empty.
                if (portList.IsEmpty())
                {
                    if (!virtualIOCache.TryRemove(deviceId, out _))
                    {
                        Log.Warn($"Failed to remove occupied port: '{port}' on device: '{deviceId}'.");
                    }

                    return;
                }

                var updatedPortList = portList.ToList();
                // Only the first occurrence of the port is removed; a port that is not in the list
                // leaves the copy unchanged, but it is still swapped in.
                updatedPortList.Remove(port);

                if (!virtualIOCache.TryUpdate(deviceId, updatedPortList, portList))
                {
                    Log.Warn($"Failed to remove occupied port: '{port}' on device: '{deviceId}'.");
                }

                return;
            }

            Log.Warn($"Failed to get occupied ports on device: '{deviceId}'.");
        }

        public void ClearCache()
        {
            // The edit record is reset too, so a later UpdateOccupiedPort does not release a port
            // from an earlier session.
            devicePortBeingEdited = (-1, -1);
            virtualIOCache.Clear();
        }

        public void SetInitialDevicePort(int initialDeviceId, int initialPort)
        {
            // Must be called before UpdateOccupiedPort for the change-of-device branch there to
            // release the original port.
            devicePortBeingEdited = (initialDeviceId, initialPort);
        }
    }
}
