/*
 * A SessionInitializationException subtype whose constructor passes the message and an optional
 * inner exception straight to the base.
 */
using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    public class RemoteAccessNoContactException : SessionInitializationException
    {
        public RemoteAccessNoContactException(string message, Exception innerException = null)
            : base(message, innerException) { }
    }
}
