/*
 * Session setup failure for a connected server whose id differs from the expected one; the ids are
 * kept only when the three-argument constructor is used.
 */
using Telvonex.ClientCommunication.Servers;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    /// <summary>
    /// Thrown when the server to which the connection was established does not have
    /// the expected unique server id.
    /// </summary>
    public class ServerIdMismatchException : SessionInitializationException
    {
        /// <summary>
        /// Leaves ExpectedServerId and ConnectedServerId at their default values.
        /// </summary>
        public ServerIdMismatchException(string message)
            : base(message)
        {
        }

        public ServerIdMismatchException(ServerId expectedServerId, ServerId connectedServerId, string message)
            : base(message)
        {
            ExpectedServerId = expectedServerId;
            ConnectedServerId = connectedServerId;
        }

        /// <summary>
        /// Private setters, assigned only by the constructor.
        /// </summary>
        public ServerId ExpectedServerId { get; private set; }

        public ServerId ConnectedServerId { get; private set; }
    }
}
