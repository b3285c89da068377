/*
 * An enumerable range of IP addresses with bounds, a membership test and a size returned as a
 * long.
 */
using System.Collections.Generic;
using System.Net;

namespace Telvonex.Net.Range
{
    public interface IIPRange : IEnumerable<IPAddress>
    {
        IPAddress First { get; }

        IPAddress Last { get; }

        long GetNumberOfAddresses();

        bool IsIPInRange(IPAddress ipAddress);
    }
}
