using Telvonex.Remoting.Common;
using System;
using System.Collections.Generic;
using WindowsClientApi.Common;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// Provides information about the servers
    /// </summary>
    public interface IServerInformationService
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
        /// Indicates whether there is any server connection state change.
        /// </summary>
        event EventHandler<ServerConnectionStateChangedEventArgs> ServerConnectionStateChanged;

        /// <summary>
        /// Gets a value indicating whether any server is configured.
        /// </summary>
        bool HasAnyServer { get; }

        /// <summary>
        /// Flag that indicates that one of the servers is a Remote Access V2 server.
        /// </summary>
        bool HasAnyRemoteAccessV2Servers { get; }

        /// <summary>
        /// Gets a value indicating whether more than one server is configured.
        /// </summary>
        bool HasMoreThanOneServer { get; }

        /// <summary>
        /// Tries to get the information about the server based on the given <see cref="ServerId"/>.
        /// </summary>
        /// <param name="serverId">Unique server id.</param>
        /// <returns>The configured server. <c>Null</c> if the given server id is unknown.</returns>
        ServerInformation TryGetServerInformation(ServerId serverId);

        /// <summary>
        /// Checks whether given <see cref="ServerId"/> matches any of the known server.
        /// </summary>
        /// <param name="serverId">Unique server id.</param>
        bool Contains(ServerId serverId);

        /// <summary>
        /// Indicates whether the given <see cref="ServerId"/> is currently connected.
        /// </summary>
        /// <param name="serverId">Unique server id.</param>
        bool IsConnected(ServerId serverId);

        /// <summary>
        /// Indicates whether the given <see cref="InventoryId"/> is currently connected.
        /// </summary>
        /// <param name="inventoryId">Unique inventory id</param>
        /// <returns>True if <paramref name="inventoryId"/> is connected to at least one server.</returns>
        bool IsConnected(InventoryId inventoryId);

        /// <summary>
        /// Connection state of the server.
        /// </summary>
        /// <param name="serverId">Unique Id of the server.</param>
        ServerConnectionState GetConnectionState(ServerId serverId);

        /// <summary>
        /// Enumerates all the known server ids.
        /// </summary>
        /// <returns>Enumeration of known ids.</returns>
        IEnumerable<ServerId> GetAllServerIds();

        /// <summary>
        /// Enumerates all the known configured server information.
        /// </summary>
        /// <returns>Enumeration of known server information.</returns>
        IEnumerable<ServerInformation> GetAllServerInformation();

        /// <summary>
        /// Gets the connection states of the known servers.
        /// </summary>
        /// <returns>A dictionary with the server ids and the connection state as key-value pairs.</returns>
        IDictionary<ServerId, ServerConnectionState> GetAllConnectionStates();
    }
}
