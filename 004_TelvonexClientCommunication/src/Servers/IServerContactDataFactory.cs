/*
 * Async contract that turns basic ServerConnectData into the ServerContactData used to connect,
 * and supports cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers.Private;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// Its result is the type that ISessionInitializerService's connect, reconnect and server
    /// information calls all take.
    /// </summary>
    public interface IServerContactDataFactory
    {
        /// <summary>
        /// Create the best possible contact data for connecting to a server based on <see cref="ServerConnectData"/>.
        /// </summary>
        /// <param name="serverConnectData">Basic information about the server to connect to</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Async task</returns>
        Task<ServerContactData> GetServerContactDataAsync(ServerConnectData serverConnectData, CancellationToken ct);
    }
}
