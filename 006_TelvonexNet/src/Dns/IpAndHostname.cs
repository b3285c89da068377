/*
 * Pairs a resolved IP address with a hostname as one immutable result; the hostname may be an
 * empty string.
 */
using System.Net;

namespace Telvonex.Net.Dns
{
    public class IpAndHostname
    {
        public IpAndHostname(IPAddress ipAddress, string hostname)
        {
            IPAddress = ipAddress;
            Hostname = hostname;
        }

        public IPAddress IPAddress { get; }
        public string Hostname { get; }
    }
}
