/*
 * Cache of occupied virtual ports per device id. Ports can be filled in bulk, added, moved or
 * removed one at a time, read as raw ints or VirtualPortViewModel items, checked for emptiness and
 * cleared.
 */
using System.Collections.Generic;
using Client.Configuration.Rules.RuleHandling.UI.Actions;

namespace Client.Configuration.Rules.RuleHandling.Private
{
    public interface IVirtualIOCacheService
    {
        void AddOccupiedPort(int deviceId, int port);

        void PopulateCache(IReadOnlyDictionary<int, IList<int>> occupiedPortsOnDevices);

        /// <summary>
        /// Argument order puts the new port before the old one.
        /// </summary>
        void UpdateOccupiedPort(int deviceId, int newPort, int oldPort);

        IReadOnlyList<VirtualPortViewModel> GetVirtualPortModelListFromCache(int deviceId);

        IList<int> GetOccupiedPortsOnDevice(int deviceId);

        void RemovePortFromDevice(int deviceId, int port);

        bool IsCacheEmpty();

        void ClearCache();

        /// <summary>
        /// Sets one initial device and port pair apart from the bulk population.
        /// </summary>
        void SetInitialDevicePort(int initialDeviceId, int initialPort);
    }
}
