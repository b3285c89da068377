/*
 * Pairs a NetworkInterface with a sequence of unicast addresses stored as passed in; Id reads
 * through to the interface's own Id.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using JetBrains.Annotations;

namespace Telvonex.Net
{
  public class NetworkInterfaceWithAddresses
  {
    public NetworkInterfaceWithAddresses([NotNull] NetworkInterface networkInterface, [NotNull] IEnumerable<UnicastIPAddressInformation> addresses)
    {
      NetworkInterface = networkInterface;
      Addresses = addresses;
    }

    public string Id => NetworkInterface.Id;

    [NotNull]
    public NetworkInterface NetworkInterface { get; }

    [NotNull]
    public IEnumerable<UnicastIPAddressInformation> Addresses { get; }
  }
}
