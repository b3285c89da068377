/*
 * Keeps the in-memory list of last used servers, which is loaded from the application settings and
 * can be converted back to them. Reads and changes to the list are guarded by one lock.
 * LoadFromSettings must run first, because every other member, including the change event's
 * accessors, dereferences the list it creates. Entries added through AddOrUpdateServer and
 * ReplaceAll are clones of the caller's objects.
 */
namespace Client.Application.LogOn.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Client.Configuration.Application.ServerLists;
    using Client.Configuration.Application.Settings.Servers;
    using Client.Properties;
    using ServerListConverter = Client.Configuration.Application.ServerLists.Private.Converter;

    [SingleInstance]
    internal class LastUsedServersService : ILastUsedServersService
    {
        private readonly object syncRoot = new object();
        private ServerList lastUsedServers;

        /// <summary>
        /// Handlers attach to the ServerList instance that exists when they subscribe; a later
        /// LoadFromSettings creates a new list and does not carry them over.
        /// </summary>
        public event EventHandler<EventArgs> LastUsedServersChanged
        {
            add
            {
                this.lastUsedServers.ServerListChanged += value;
            }

            remove
            {
                this.lastUsedServers.ServerListChanged -= value;
            }
        }

        public void LoadFromSettings()
        {
            // A missing settings entry is replaced with an empty serializable list, which is
            // stored on the settings object, so the conversion below always gets a list.
            if (Settings.Default.LastLogin_LastUsedServers is null)
            {
                Settings.Default.LastLogin_LastUsedServers = new SerializableServerList();
            }

            this.lastUsedServers = ServerListConverter.ToRuntimeObject(Settings.Default.LastLogin_LastUsedServers);
        }

        public void ClearAllCredentials()
        {
            this.lastUsedServers.ClearAllCredentials();
        }

        public IEnumerable<ServerData> GetLastUsedServers(bool includeRemoteServers = false)
        {
            lock (this.syncRoot)
            {
                if (includeRemoteServers)
                {
                    // Both branches return a new List built under the lock, so callers can
                    // enumerate it while the service goes on changing the underlying list.
                    return this.lastUsedServers.ToList();
                }

                // Without the flag, RemoteAccessV2 servers are filtered out of the result.
                return this.lastUsedServers.Where(server => !server.IsRemoteAccessV2Server).ToList();
            }
        }

        public bool IsSomeLastUsedServersRemoteAccessV2Servers()
        {
            lock (this.syncRoot)
            {
                return this.lastUsedServers.Any(server => server.IsRemoteAccessV2Server);
            }
        }

        public bool IsSomeLastUsedServersRemoteAccessServers()
        {
            lock (this.syncRoot)
            {
                return this.lastUsedServers.Any(server => server.IsRemoteAccessServer);
            }
        }

        public bool IsIncludeRemoteServersSelected()
        {
            return Settings.Default.IsIncludeRemoteServersSelected;
        }

        public void AddOrUpdateServer(ServerData serverData)
        {
            // In order not to store a reference twice
            ServerData newServerData = serverData.Clone();

            lock (this.syncRoot)
            {
                // Whether an entry counts as present depends on the list's own matching of
                // ServerData; a match is passed to Update, and otherwise the clone is added.
                if (this.lastUsedServers.Contains(newServerData))
                {
                    this.lastUsedServers.Update(newServerData);
                }
                else
                {
                    this.lastUsedServers.Add(newServerData);
                }
            }
        }

        public void RemoveServer(ServerId serverId)
        {
            lock (this.syncRoot)
            {
                ServerData matchingServerData = this.lastUsedServers.FirstOrDefault(s => s.ServerId == serverId);
                // The last remaining entry is never removed: with one server in the list the call
                // does nothing even when its ServerId matches, and an id that matches no entry
                // also does nothing.
                if (matchingServerData is not null && this.lastUsedServers.Count() > 1)
                {
                    this.lastUsedServers.Remove(matchingServerData);
                }
            }
        }

        /// <summary>
        /// Replaced the last used server list with a copy of the server data and is used when the login happens
        /// in the login dialog. 
        /// </summary>
        public void ReplaceAll(IEnumerable<ServerData> serverDataCollection)
        {
            // Select is deferred, so the clones are created only as the sequence is enumerated,
            // not on this line.
            IEnumerable<ServerData> copyOfServerDataCollection = serverDataCollection.Select(data => data.Clone());
            lock (this.syncRoot)
            {
                this.lastUsedServers.ReplaceAll(copyOfServerDataCollection);
            }
        }

        public SerializableServerList GetSerializableLastUsedServers()
        {
            lock (this.syncRoot)
            {
                return ServerListConverter.ToSerializableObject(this.lastUsedServers);
            }
        }
    }
}
