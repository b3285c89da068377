using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    /// <summary>
    /// The identity and access management service could not open a session for the user.
    /// </summary>
    public class IamSessionException : Exception
    {
        public IamSessionException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
