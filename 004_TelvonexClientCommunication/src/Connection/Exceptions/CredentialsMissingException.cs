/*
 * A SessionInitializationException for the credentials-missing case; the inner exception is
 * optional.
 */
using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    public class CredentialsMissingException : SessionInitializationException
    {
        public CredentialsMissingException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
