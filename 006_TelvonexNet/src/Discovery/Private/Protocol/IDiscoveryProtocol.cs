/*
 * Contract for one discovery protocol tied to a single unicast address. Start returns a bool and
 * Stop ends the protocol. RequestAnnouncementAsync asks for announcements, and two events carry
 * devices discovered or leaving the network.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Telvonex.Net.Discovery;
using JetBrains.Annotations;

namespace Telvonex.Net.Discovery.Private.Protocol
{
    interface IDiscoveryProtocol
    {
        [PublicAPI]
        event EventHandler<DiscoveredDeviceEventArgs> DeviceDiscovered;

        [PublicAPI]
        event EventHandler<DiscoveredDeviceEventArgs> DeviceLeftNetwork;

        [NotNull]
        UnicastIPAddressInformation IpAddress { get; }

        [NotNull, PublicAPI]
        Task RequestAnnouncementAsync();

        [PublicAPI]
        bool Start();

        [PublicAPI]
        void Stop();
    }
}
