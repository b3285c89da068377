using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    /// <summary>
    /// The client already has a connection to this server.
    /// </summary>
    public class AlreadyConnectedException : Exception
    {
        public AlreadyConnectedException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
