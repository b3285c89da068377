/*
 * Forwards network change notifications as NetworkInterfacesChanged events. StartMonitor registers
 * OnNetworkChanged with a two-second hysteresis and StopMonitor unregisters that same method. Each
 * notification received becomes one event that carries whether an address changed.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.Net.NicMonitor.Private
{
    internal class NetworkInterfaceMonitor : INetworkInterfaceMonitor
    {
        private static readonly TimeSpan OnNetworkChangedHysteresis = TimeSpan.FromSeconds(2);

        private readonly INetworkChangeNotifications networkChangeNotifications;

        public NetworkInterfaceMonitor(INetworkChangeNotifications networkChangeNotifications)
        {
            Parameter.RequiresNotNull<INetworkChangeNotifications>(networkChangeNotifications, nameof(networkChangeNotifications));
            this.networkChangeNotifications = networkChangeNotifications;

            // An empty handler is attached up front, so the event is never null and
            // OnNetworkChanged can raise it without a null check.
            NetworkInterfacesChanged += (_, __) => { };
        }

        public event EventHandler<NetworkChangedEventArgs> NetworkInterfacesChanged;

        public void StartMonitor()
        {
            networkChangeNotifications.Register(OnNetworkChangedHysteresis, OnNetworkChanged);
        }

        public void StopMonitor()
        {
            networkChangeNotifications.Unregister(OnNetworkChanged);
        }

        private void OnNetworkChanged(bool didAddressChange)
        {
            Log.Debug("Sending NetworkInterfacesChanged to discovery");
            NetworkInterfacesChanged(this, new NetworkChangedEventArgs(didAddressChange));
        }
    }
}
