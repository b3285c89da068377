/*
 * Contract for the service that owns the ordered server lists and a separate recent-connections
 * list. It offers methods to change them, an event that reports collection changes, and conversion
 * to and from the serializable settings form.
 */
using System;
using System.Collections.Generic;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists
{
    public interface IServerListService
    {
        event EventHandler<EventArgs> ServerListCollectionChanged;

        IList<ServerList> ServerListCollection { get; }
        ServerList RecentConnectionsList { get; }

        void AddServerList(ServerList serverList);
        /// <summary>
        /// newIndex is the target position of serverList within ServerListCollection.
        /// </summary>
        void MoveServerList(ServerList serverList, int newIndex);
        void RemoveServerList(ServerList serverList);
        void RemoveAllRemoteAccessV2ServersFromRecentConnections();
        void UpdateServerListsAfterLogOn(ServerData modifiedServerData);
        void UpdateServerLists(ServerData modifiedServerData);
        /// <summary>
        /// lastUsedServers is optional and defaults to null when only the recent connections are
        /// replaced.
        /// </summary>
        void ReplaceRecentConnectionsAndLastUsedServers(ServerList recentConnections, ServerList? lastUsedServers = null);
        void ReplaceServerLists(ServerList recentConnections, IList<ServerList> serverLists);
        void AddToRecentConnectionsList(IEnumerable<ServerData> serverDataCollection);
        SerializableServerLists GetSerializableServerLists();
        void LoadFromSettings();
        void ClearAllCredentials();
    }
}
