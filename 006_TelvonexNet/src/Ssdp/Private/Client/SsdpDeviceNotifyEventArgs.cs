using System;

namespace Telvonex.Net.Ssdp.Private.Client
{
    /// <summary>
    /// Arguments for notification events about new or leaving ssdp device.
    /// </summary>
    internal class SsdpDeviceNotifyEventArgs : EventArgs
    {
        /// <summary>
        /// Device may be null; nothing here checks it.
        /// </summary>
        public SsdpDeviceNotifyEventArgs(SsdpDevice device)
        {
            Device = device;
        }

        /// <summary>
        /// Gets new found SSDP device.
        /// </summary>
        public SsdpDevice Device { get; private set; }
    }
}
