using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Net
{
    /// <summary>
    /// IIPAddressHelper over System.Net.NetworkInformation: local IPv4 addresses and interfaces.
    /// </summary>
    [SingleInstance]
    public class IPAddressHelper : IIPAddressHelper
    {
        /// <summary>
        /// Whether the text is an IPv4 or IPv6 address (what the device dialogs take as an address rather than a name).
        /// </summary>
        public static bool IsIpAddress(string address) => IPAddressValidator.IsValidIPAddress(address);

        public bool IsLinkLocal(IPAddress address)
        {
            if (address.AddressFamily == AddressFamily.InterNetworkV6)
            {
                return address.IsIPv6LinkLocal;
            }

            var bytes = address.GetAddressBytes();
            return bytes[0] == 169 && bytes[1] == 254;
        }

        public bool IsLinkLocalIpAddress(string address)
        {
            return IPAddress.TryParse(address, out var ipAddress) && IsLinkLocal(ipAddress);
        }

        public Dictionary<NetworkInterface, IEnumerable<UnicastIPAddressInformation>> LocalOperationalIpV4AddressesAndInterfaces(bool isIncludingLinkLocal)
        {
            return LocalOperationalInterfaces()
                .Select(i => new { Interface = i, Addresses = IpV4Addresses(i).Where(a => isIncludingLinkLocal || !IsLinkLocal(a.Address)).ToList() })
                .Where(x => x.Addresses.Count > 0)
                .ToDictionary(x => x.Interface, x => (IEnumerable<UnicastIPAddressInformation>)x.Addresses);
        }

        public IEnumerable<UnicastIPAddressInformation> LocalOperationalIpV4Addresses()
        {
            return LocalOperationalInterfaces().SelectMany(IpV4Addresses).ToList();
        }

        public IEnumerable<UnicastIPAddressInformation> LocalIpV4Addresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces().SelectMany(IpV4Addresses).ToList();
        }

        public OperationalStatus GetStatusForLocalEndpoint(UnicastIPAddressInformation localEndpoint)
        {
            var owner = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(i => IpV4Addresses(i).Any(a => a.Address.Equals(localEndpoint.Address)));
            return owner?.OperationalStatus ?? OperationalStatus.NotPresent;
        }

        public IEnumerable<NetworkInterfaceWithAddresses> LocalMulticastInterfacesWithIpV4Addresses()
        {
            return LocalOperationalInterfaces()
                .Where(i => i.SupportsMulticast)
                .Select(i => new NetworkInterfaceWithAddresses(i, IpV4Addresses(i).ToList()))
                .Where(i => i.Addresses.Any())
                .ToList();
        }

        public IEnumerable<string> LocalOperationalInterfaceIds()
        {
            return LocalOperationalInterfaces().Select(i => i.Id).ToList();
        }

        public IEnumerable<NetworkInterface> LocalOperationalInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.OperationalStatus == OperationalStatus.Up)
                .ToList();
        }

        private static IEnumerable<UnicastIPAddressInformation> IpV4Addresses(NetworkInterface networkInterface)
        {
            try
            {
                return networkInterface.GetIPProperties().UnicastAddresses
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                    .ToList();
            }
            catch (NetworkInformationException)
            {
                return Enumerable.Empty<UnicastIPAddressInformation>();
            }
        }
    }
}
