/*
 * A SessionInitializationException for the credentials-mismatch case; the inner exception is
 * optional.
 */
using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    public class CredentialsMismatchException : SessionInitializationException
    {
        public CredentialsMismatchException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
