using System;

namespace Telvonex.Net.Discovery.Private.DiscoveredDeviceCache
{
    /// <summary>
    /// A cached device and the time it was last seen.
    /// </summary>
    internal class CachedDevice
    {
        public CachedDevice(DiscoveryDevice device, DateTime lastSeen)
        {
            Device = device;
            LastSeen = lastSeen;
        }

        public DiscoveryDevice Device { get; }

        public DateTime LastSeen { get; }
    }
}
