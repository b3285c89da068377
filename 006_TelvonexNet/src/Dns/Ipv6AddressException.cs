/*
 * Signals a name that resolved only to IPv6 addresses; as a ResolveHostnameException, any catch of
 * that base type also catches it.
 */
using System;

namespace Telvonex.Net.Dns
{
    public class Ipv6AddressException : ResolveHostnameException
    {
        public Ipv6AddressException(string message, Exception innerException = null) : base(message, innerException)
        {
        }

        public Ipv6AddressException(string message) : base(message, null)
        {
        }
    }
}
