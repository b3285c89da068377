/*
 * Start and stop control for a monitor that raises NetworkInterfacesChanged.
 */
using System;

namespace Telvonex.Net.NicMonitor
{
    public interface INetworkInterfaceMonitor
    {
        event EventHandler<NetworkChangedEventArgs> NetworkInterfacesChanged;

        void StartMonitor();

        void StopMonitor();
    }
}
