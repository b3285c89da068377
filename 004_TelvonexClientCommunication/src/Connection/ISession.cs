using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Connection
{
    /// <summary>
    /// Represents a session between the server and the client application
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// Gets the unique id of the server
        /// </summary>
        ServerId ServerId { get; }

        /// <summary>
        /// Gets the hostname of the server
        /// </summary>
        string ServerName { get; }

        /// <summary>
        /// Gets the time span difference between the UTC time of the server and local client time
        /// </summary>
        TimeSpan ServerUtcTimeSpanDifference { get; }

        /// <summary>
        /// Gets the user account SID on the server
        /// </summary>
        string UserSid { get; }

        /// <summary>
        /// Chosen communication type for the session.
        /// </summary>
        CommunicationType CommunicationType { get; }

        /// <summary>
        /// Gets the port by which we connected to the server.
        /// </summary>
        int Port { get; }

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
        /// Gets the remote server address as a RemoteUri
        /// </summary>
        RemoteUri RemoteUri { get; }

        /// <summary>
        /// Run the long running connection logic that sends heartbeats and automatically reconnects
        /// </summary>
        /// <param name="remoteConnectionCts">Cancellation token used for also aborting connection, pass this to the connection keepalive action</param>
        /// <param name="ct">Cancellation token from backend</param>
        /// <returns>Task awaiter</returns>
        Task RunSessionAsync(CancellationTokenSource remoteConnectionCts, CancellationToken ct);
    }
}
