using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// The domain object representing connection to a server
    /// </summary>
    public interface IRemoteServerConnection
    {
        /// <summary>
        /// Notifies whenever the the state of the connection changes
        /// </summary>
        event EventHandler<ServerConnectionStateChangedEventArgs> StateChanged;

        /// <summary>
        /// The server of the connection
        /// </summary>
        ServerId ServerId { get; }

        /// <summary>
        /// Gets remote uri used for generating service connections
        /// </summary>
        RemoteUri RemoteUri { get; }

        /// <summary>
        /// Gets the ip address
        /// </summary>
        IPAddress IPAddress { get; }

        /// <summary>
        /// Gets the port of the remote server
        /// </summary>
        int? Port { get; }

        /// <summary>
        /// Gets the TCP streaming port of the remote server. This port is dynamically allocated on the remote server side for a new/reconnecting session.
        /// </summary>
        int ServerStreamingPort { get; }

        /// <summary>
        /// Gets the name of the remote server
        /// </summary>
        string ServerName { get; }

        /// <summary>
        /// Gets the time difference to UTC on the remote server
        /// </summary>
        TimeSpan ServerUtcTimeDifference { get; }

        /// <summary>
        /// Gets the user sid account on the remote server
        /// </summary>
        string UserSid { get; }

        /// <summary>
        /// Returns the state of the connection
        /// </summary>
        ServerConnectionState ConnectionState { get; }

        /// <summary>
        /// Host address of the server
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Gets the communication type chosen for the session.
        /// </summary>
        CommunicationType CommunicationType { get; }

        /// <summary>
        /// Gets the actual port chosen for the session ("without URI scheme").
        /// </summary>
        int ChosenPort { get; }

        /// <summary>
        /// Attempts that failed before the session's <see cref="CommunicationType"/>.
        /// </summary>
        /// <remarks>
        /// The list reflects the order of the attempts that failed, i.e. <see cref="FailedConnectionAttempts"/> list would contain
        /// { (TCP, port), (HTTP, port) } when we try first the TCP communication and then HTTP communication. In case of TCP communication
        /// being chosen after the attempt to communicate via HTTP failed, then the list would contain
        /// { (HTTP, port) }.
        /// </remarks>
        IReadOnlyList<(CommunicationType, int)> FailedConnectionAttempts { get; }

        /// <summary>
        /// Gets inventory id these connection belongs to
        /// </summary>
        InventoryId InventoryId { get; }

        /// <summary>
        /// True if the server is Remote Access V2 and not SRA Pilot.
        /// </summary>
        bool IsRemoteAccessV2Server { get; }

        /// <summary>
        /// Connect to the remote server, should be run in the background
        /// </summary>
        /// <param name="ct">
        /// Cancellation token, cancelling shuts the connection and all current and future services down
        /// </param>
        /// <returns>Async result</returns>
        Task ConnectAsync(CancellationToken ct);

        /// <summary>
        /// Disconnect from the remote server
        /// </summary>
        /// <returns>Async result</returns>
        Task DisconnectAsync();

        /// <summary>
        /// Update password on a established connection
        /// </summary>
        void UpdateCredentials(ServerConnectData newServerConnectData);
    }
}
