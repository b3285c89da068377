/*
 * Abstract root of the session setup failures, so one catch covers the access denied, credential,
 * certificate, version and server id mismatch errors.
 */
using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    /// <summary>
    /// Base exception thrown if a session initialization fails.
    /// </summary>
    public abstract class SessionInitializationException : Exception
    {
        protected SessionInitializationException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
