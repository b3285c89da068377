/*
 * Derives directly from Exception, not SessionInitializationException, and builds its message as
 * the given text, then " - Server: " and the server id.
 */
using Telvonex.ClientCommunication.Servers;
using CA.Core.Text;
using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    public class SessionFaultedException : Exception
    {
        public SessionFaultedException(string message, ServerId serverId, Exception innerException = null)
            : base(Format.Text("{0} - Server: {1}", message, serverId), innerException)
        {
        }
    }
}
