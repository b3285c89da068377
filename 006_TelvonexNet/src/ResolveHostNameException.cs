/*
 * Raised when a host name cannot be resolved to an address, optionally wrapping the underlying
 * socket error.
 */
using System;

namespace Telvonex.Net
{
    public class ResolveHostNameException : Exception
    {
        public ResolveHostNameException(string message, Exception innerException = null)
            : base(message, innerException)
        {   
        }
    }
}
