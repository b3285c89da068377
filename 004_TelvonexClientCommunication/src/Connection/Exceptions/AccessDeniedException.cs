/*
 * Signals that the server rejected the supplied credentials; it is a
 * SessionInitializationException, so handlers for failed session setup also catch it.
 */
using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    /// <summary>
    /// Exception indicating that the server rejected the user credentials
    /// </summary>
    public class AccessDeniedException : SessionInitializationException
    {
        public AccessDeniedException(string message)
            : base(message)
        {
        }
    }
}
