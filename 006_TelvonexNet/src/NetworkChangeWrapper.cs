/*
 * Adapts the static System.Net.NetworkInformation.NetworkChange events to the INetworkChange
 * interface. Adding a handler stores it in a private event and subscribes this instance to the
 * address and availability events, and removing a handler reverses both steps. An address change
 * raises NetworkChanged with true; an availability change raises it with false.
 */
using System;
using System.Net.NetworkInformation;
using Telvonex.Core.Logging;

namespace Telvonex.Net
{
  public class NetworkChangeWrapper : INetworkChange
  {
    public event EventHandler<NetworkChangedEventArgs> NetworkChanged
    {
      add
      {
        NetworkChangedImpl += value;
        System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged += NetworkAddressChanged;
        System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += NetworkAvailabilityChanged;
      }

      remove
      {
        NetworkChangedImpl -= value;
        System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged -= NetworkAddressChanged;
        System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged -= NetworkAvailabilityChanged;
      }
    }

    private event EventHandler<NetworkChangedEventArgs> NetworkChangedImpl;

    private void NetworkAddressChanged(object sender, EventArgs e)
    {
      Log.Debug("Network address changed");
      OnNetworkChanged(isAddressChanged: true);
    }

    private void NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
    {
      Log.Debug("Network availability changed");
      OnNetworkChanged(isAddressChanged: false);
    }

    private void OnNetworkChanged(bool isAddressChanged)
    {
      // The null-conditional call skips raising the event when no handler is stored.
      NetworkChangedImpl?.Invoke(this, new NetworkChangedEventArgs(isAddressChanged));
    }
  }
}
