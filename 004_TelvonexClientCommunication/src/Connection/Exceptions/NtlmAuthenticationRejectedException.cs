using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    /// <summary>
    /// The server rejected the NTLM (Windows) authentication of the user.
    /// </summary>
    public class NtlmAuthenticationRejectedException : Exception
    {
        public NtlmAuthenticationRejectedException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
