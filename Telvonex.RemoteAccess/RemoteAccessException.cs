using System;

namespace Telvonex.RemoteAccess
{
    /// <summary>
    /// A remote access step failed (e.g. the stored client data has no client certificate).
    /// </summary>
    public class RemoteAccessException : Exception
    {
        public RemoteAccessException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
