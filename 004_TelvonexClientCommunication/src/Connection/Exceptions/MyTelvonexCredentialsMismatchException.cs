/*
 * A distinct SessionInitializationException subtype, so callers can catch this failure apart from
 * other session-initialization errors.
 */
using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    public class MyTelvonexCredentialsMismatchException : SessionInitializationException
    {
        public MyTelvonexCredentialsMismatchException(string message, Exception innerException = null)
            : base(message, innerException) { }
    }
}
