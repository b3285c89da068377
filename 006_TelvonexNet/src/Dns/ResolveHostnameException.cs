/*
 * Base exception for a failure to turn a hostname into an address.
 */
using System;

namespace Telvonex.Net.Dns
{
    public class ResolveHostnameException : Exception
    {
        public ResolveHostnameException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
