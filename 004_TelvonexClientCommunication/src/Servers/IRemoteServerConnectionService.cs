/*
 * Contract for the registry of remote server connections. Connections are added and removed by
 * ServerId and looked up singly or all together, and the service raises added, removing, removed
 * and connection state events. The Notify methods raise the server list events, and the event docs
 * fix their timing: removing comes before the change, while removed and added come after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Connection.Exceptions;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using WindowsClientApi.Common;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// TryGetRemoteServerConnection returns null for an unknown id, and GetActiveServers narrows
    /// the managed set to servers that are connecting or connected. NotifyServersRemoving takes a
    /// batch of ids, while the other two notifications take one id each.
    /// </summary>
    public interface IRemoteServerConnectionService
    {
        /// <summary>
        /// Invoked after a server has been added and is ready for callbacks
        /// </summary>
        event EventHandler<ServersChangedEventArgs> ServerAdded;

        /// <summary>
        /// Invoked before a server has been removed
        /// </summary>
        event EventHandler<ServersChangedEventArgs> ServerRemoving;

        /// <summary>
        /// Invoked after the server has been removed
        /// </summary>
        event EventHandler<ServersChangedEventArgs> ServerRemoved;

        /// <summary>
        /// Carries per-connection state changes, separate from the three server list events.
        /// </summary>
        event EventHandler<ServerConnectionStateChangedEventArgs> ServerConnectionStateChanged;

        /// <summary>
        /// Adds a new remote server connection to be managed
        /// </summary>
        void Add(IRemoteServerConnection remoteServerConnection);

        /// <summary>
        /// Removes a remote server connection from being managed and also disconnects it
        /// </summary>
        void Remove(ServerId serverId);

        /// <summary>
        /// Try to get <see cref="IRemoteServerConnection"/> for the given <see cref="ServerId"/>
        /// </summary>
        /// <param name="serverId"><see cref="ServerId"/> for the server</param>
        /// <returns><see cref="IRemoteServerConnection"/> if it exists, otherwise null</returns>
        IRemoteServerConnection TryGetRemoteServerConnection(ServerId serverId);

        /// <summary>
        /// All managed remote server connections
        /// </summary>
        /// <returns>All remote server connection</returns>
        IEnumerable<IRemoteServerConnection> GetAllRemoteServerConnections();

        /// <summary>
        /// Servers that are connecting or already connected
        /// </summary>
        /// <returns>All active servers</returns>
        IEnumerable<ServerId> GetActiveServers();

        /// <summary>
        /// Notify <see cref="ServerAdded"/>
        /// </summary>
        Task NotifyServerAddedAsync(ServerId serverId);

        /// <summary>
        /// Notify <see cref="ServerRemoving"/>
        /// </summary>
        void NotifyServersRemoving(IList<ServerId> serverIds);

        /// <summary>
        /// Notify <see cref="ServerRemoved"/>
        /// </summary>
        void NotifyServerRemoved(ServerId serverId);
    }
}
