namespace Client.Configuration.Application.ServerLists.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.DependencyInjection;
    using Client.Application.LogOn;
    using Client.Application.LogOn.Private;
    using Client.Configuration.Application.Settings.Servers;
    using Client.Properties;

    /// <summary>
    /// Single instance holding the recent connections and the saved server lists of the log-on page.
    /// In the settings (Settings.ServerLists) the recent connections are stored as the first list,
    /// as in the exported file. The recent connections list object stays the same for the whole
    /// process; loading and replacing change its contents.
    /// </summary>
    [SingleInstance]
    internal class ServerListService : IServerListService
    {
        private readonly object syncRoot = new object();
        private readonly IServerListFilter serverListFilter;
        private readonly ILastUsedServersService lastUsedServersService;
        private readonly List<ServerList> serverLists = new List<ServerList>();

        public ServerListService(IServerListFilter serverListFilter, ILastUsedServersService lastUsedServersService)
        {
            this.serverListFilter = serverListFilter;
            this.lastUsedServersService = lastUsedServersService;
            RecentConnectionsList = new ServerList { Name = Resources.LogOnDialog_RecentConnectionsList };
        }

        public event EventHandler<EventArgs> ServerListCollectionChanged;

        /// <summary>
        /// Read only; the lists are added, moved and removed through this service.
        /// </summary>
        public IList<ServerList> ServerListCollection
        {
            get
            {
                lock (syncRoot)
                {
                    return serverLists.ToList().AsReadOnly();
                }
            }
        }

        public ServerList RecentConnectionsList { get; }

        public void AddServerList(ServerList serverList)
        {
            lock (syncRoot)
            {
                serverLists.Add(serverList);
            }

            OnServerListCollectionChanged();
        }

        public void MoveServerList(ServerList serverList, int newIndex)
        {
            lock (syncRoot)
            {
                if (!serverLists.Remove(serverList))
                {
                    return;
                }

                serverLists.Insert(Math.Max(0, Math.Min(newIndex, serverLists.Count)), serverList);
            }

            OnServerListCollectionChanged();
        }

        public void RemoveServerList(ServerList serverList)
        {
            lock (syncRoot)
            {
                serverLists.Remove(serverList);
            }

            OnServerListCollectionChanged();
        }

        public void RemoveAllRemoteAccessV2ServersFromRecentConnections()
        {
            lock (syncRoot)
            {
                RecentConnectionsList.ReplaceAll(RecentConnectionsList.Where(server => !server.IsRemoteAccessV2Server).ToList());
            }
        }

        /// <summary>
        /// After a log-on the server also becomes the most recent connection.
        /// </summary>
        public void UpdateServerListsAfterLogOn(ServerData modifiedServerData)
        {
            UpdateServerLists(modifiedServerData);
            AddToRecentConnectionsList(new[] { modifiedServerData });
        }

        /// <summary>
        /// Every entry of the same server, in the saved lists and the recent connections, takes a
        /// copy of the modified data.
        /// </summary>
        public void UpdateServerLists(ServerData modifiedServerData)
        {
            lock (syncRoot)
            {
                foreach (ServerList serverList in serverLists.Concat(new[] { RecentConnectionsList }))
                {
                    for (var index = 0; index < serverList.Count; index++)
                    {
                        if (serverList[index].IsSameAs(modifiedServerData))
                        {
                            serverList[index] = modifiedServerData.Clone();
                        }
                    }
                }
            }
        }

        public void ReplaceRecentConnectionsAndLastUsedServers(ServerList recentConnections, ServerList lastUsedServers = null)
        {
            lock (syncRoot)
            {
                RecentConnectionsList.ReplaceAll(recentConnections.Select(server => server.Clone()).ToList());
            }

            if (lastUsedServers != null)
            {
                lastUsedServersService.ReplaceAll(lastUsedServers);
            }
        }

        public void ReplaceServerLists(ServerList recentConnections, IList<ServerList> serverLists)
        {
            lock (syncRoot)
            {
                RecentConnectionsList.ReplaceAll(recentConnections.ToList());
                this.serverLists.Clear();
                this.serverLists.AddRange(serverLists);
            }

            OnServerListCollectionChanged();
        }

        /// <summary>
        /// The given servers go first, most recent first; an earlier entry of the same server is
        /// replaced.
        /// </summary>
        public void AddToRecentConnectionsList(IEnumerable<ServerData> serverDataCollection)
        {
            List<ServerData> newServers = serverDataCollection.Select(data => data.Clone()).ToList();
            lock (syncRoot)
            {
                IEnumerable<ServerData> olderServers = RecentConnectionsList.Where(server => !newServers.Any(newServer => newServer.IsSameAs(server)));
                RecentConnectionsList.ReplaceAll(newServers.Concat(olderServers).ToList());
            }
        }

        public SerializableServerLists GetSerializableServerLists()
        {
            lock (syncRoot)
            {
                var serializableServerLists = new SerializableServerLists();
                serializableServerLists.Lists.Add(Converter.ToSerializableObject(RecentConnectionsList));
                serializableServerLists.Lists.AddRange(serverLists.Select(Converter.ToSerializableObject));
                return serializableServerLists;
            }
        }

        /// <summary>
        /// On first run an empty set is stored, so the conversion always has input. Duplicates
        /// within a list are dropped, as an import would refuse them.
        /// </summary>
        public void LoadFromSettings()
        {
            if (Settings.Default.ServerLists is null)
            {
                Settings.Default.ServerLists = new SerializableServerLists();
            }

            serverListFilter.RemoveDuplicates(Settings.Default.ServerLists);
            List<ServerList> storedLists = Settings.Default.ServerLists.Lists.Select(Converter.ToRuntimeObject).ToList();

            lock (syncRoot)
            {
                ServerList storedRecentConnections = storedLists.FirstOrDefault();
                RecentConnectionsList.Name = string.IsNullOrEmpty(storedRecentConnections?.Name)
                    ? Resources.LogOnDialog_RecentConnectionsList
                    : storedRecentConnections.Name;
                RecentConnectionsList.ReplaceAll(storedRecentConnections ?? Enumerable.Empty<ServerData>());
                serverLists.Clear();
                serverLists.AddRange(storedLists.Skip(1));
            }
        }

        public void ClearAllCredentials()
        {
            lock (syncRoot)
            {
                RecentConnectionsList.ClearAllCredentials();
                foreach (ServerList serverList in serverLists)
                {
                    serverList.ClearAllCredentials();
                }
            }
        }

        private void OnServerListCollectionChanged()
        {
            ServerListCollectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
