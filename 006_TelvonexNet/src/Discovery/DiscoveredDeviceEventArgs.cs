using System;

namespace Telvonex.Net.Discovery
{
    /// <summary>
    /// A device that a protocol saw appear or leave.
    /// </summary>
    public class DiscoveredDeviceEventArgs : EventArgs
    {
        public DiscoveredDeviceEventArgs(DiscoveryDevice device)
        {
            Device = device;
        }

        public DiscoveryDevice Device { get; }
    }
}
