/*
 * Exposes an event raised when the network configuration changes.
 */
using System;

namespace Telvonex.Net
{
    public interface INetworkChange
    {
        event EventHandler<NetworkChangedEventArgs> NetworkChanged;
    }
}
