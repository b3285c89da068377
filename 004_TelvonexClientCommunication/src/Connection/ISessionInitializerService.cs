using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Connection
{
    /// <summary>
    /// Service for handling the session creation and lifecycle
    /// </summary>
    public interface ISessionInitializerService
    {
        /// <summary>
        /// Reconnect with the same session
        /// </summary>
        /// <param name="serverContactData">New server contact data for the same server</param>
        /// <param name="expectedServerId">The expected server id for connected server</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Task awaiter resulting in the <see cref="ISession"/></returns>
        Task<ISession> ReconnectAsync(ServerContactData serverContactData, ServerId expectedServerId, CancellationToken ct);

        /// <summary>
        /// Connect to a event/data server and initialize session
        /// </summary>
        /// <param name="serverContactData">Credential Server information and where it is</param>
        /// <param name="expectedServerId">The expected server id for connected server</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Task awaiter resulting Session</returns>
        Task<ISession> ConnectAsync(ServerContactData serverContactData, ServerId expectedServerId, CancellationToken ct);

        /// <summary>
        /// Connect to server SecurityRegistration endpoint and retrieve remote endpoint information
        /// </summary>
        /// <param name="serverContactData">Credential Server information and where it is</param>
        /// <param name="expectedServerId">The expected server id for connected server</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Remote endpoint information</returns>
        Task<ServerInformationDto> GetServerInformationAsync(ServerContactData serverContactData, ServerId expectedServerId, CancellationToken ct);
    }
}
