using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

namespace Telvonex.Net
{
    /// <summary>
    /// Convenience methods for working with IP addresses and networks. This interface helps creating
    /// a multi platform implementation by having platform specific implementations, and implementations
    /// for testing.
    /// </summary>
    public interface IIPAddressHelper
    {
        /// <summary>
        /// Determine whether or not this is a link local address 
        /// </summary>
        bool IsLinkLocal(IPAddress address);

        /// <summary>
        /// Determine whether or not a string contains a link local IP address.
        /// </summary>
        bool IsLinkLocalIpAddress(string address);
        
        /// <summary>
        /// Returns all local IPv4 addresses with interfaces that match criteria.
        /// </summary>
        /// <param name="isIncludingLinkLocal">Should link local addresses be included</param>
        /// <returns>Dictionary of all IPv4 addresses indexed by network interfaces</returns>
        Dictionary<NetworkInterface, IEnumerable<UnicastIPAddressInformation>> LocalOperationalIpV4AddressesAndInterfaces(bool isIncludingLinkLocal);

        /// <summary>
        /// Returns all local IPv4 addresses with operational status.
        /// </summary>
        /// <returns>Collection of operational IPv4 addresses</returns>
        IEnumerable<UnicastIPAddressInformation> LocalOperationalIpV4Addresses();

        /// <summary>
        /// Gets all current local IPv4 addresses.
        /// </summary>
        /// <returns>Collection of IPv4 addresses</returns>
        IEnumerable<UnicastIPAddressInformation> LocalIpV4Addresses();

        /// <summary>
        /// Gets the status of a given endpoint @localEndpoint.
        /// </summary>
        /// <param name="localEndpoint">Local endpoint.</param>
        /// <returns>OperationalStatus for the given endpoint, "NotFound" if not valid</returns>
        OperationalStatus GetStatusForLocalEndpoint(UnicastIPAddressInformation localEndpoint);

        /// <summary>
        /// Returns all local interfaces that support multicast
        /// </summary>
        /// <returns>Collection of multicast interfaces</returns>
        IEnumerable<NetworkInterfaceWithAddresses> LocalMulticastInterfacesWithIpV4Addresses();

        /// <summary>
        /// Returns all local operational interface ids.
        /// </summary>
        /// <returns>Colection of operational interfaces ids.</returns>
        IEnumerable<string> LocalOperationalInterfaceIds();

        /// <summary>
        /// Returns all local interfaces that match criteria.
        /// </summary>
        /// <returns>Collection of interfaces</returns>
        IEnumerable<NetworkInterface> LocalOperationalInterfaces();
    }
}
