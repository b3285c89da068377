/*
 * Keeps one CacheBaseCollection per server, created on the first AddCache for that server, and
 * routes lookups and lifecycle calls to it under a lock on the dictionary. It watches each
 * server's connection and asks all of that server's caches to flush when a reconnection attempt
 * starts. RemoveCaches drops both the collection and the connection subscription. ClearCaches,
 * GetCache, StartCaches and StopCaches throw CacheNotFoundException for a server without caches,
 * while TryGetCache returns null and GetAllCaches skips that server.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using System.Linq;
using System.Windows;

namespace Client.Common.Cache.Private
{
    /// <summary>
    /// Manages caches that are individually registered per on <see cref="IRemoteServerConnection"/>.
    /// Hence each remote server will get its own instances of registered caches.
    /// </summary>
    [SingleInstance]
    public class CacheService : ICacheService
    {
        /// <summary>
        /// This dictionary is also the lock object for every access to it.
        /// </summary>
        private readonly IDictionary<ServerId, CacheBaseCollection> cacheBaseCollections = new Dictionary<ServerId, CacheBaseCollection>();
        private readonly IRemoteServerConnectionService remoteServerConnectionService;

        public CacheService(IRemoteServerConnectionService remoteServerConnectionService)
        {
            this.remoteServerConnectionService = remoteServerConnectionService;
        }

        public void AddCache<T>(ServerId serverId, T cache)
            where T : IBaseCache
        {
            Log.Debug("Adding cache for server {0}, Cache: {1}", serverId, typeof(T));
            lock (cacheBaseCollections)
            {
                if (!cacheBaseCollections.TryGetValue(serverId, out var cacheCollection))
                {
                    cacheCollection = new CacheBaseCollection();
                    cacheBaseCollections.Add(serverId, cacheCollection);
                }
                // Registering the same type twice for a server throws from the dictionary while
                // the lock is held.
                cacheCollection.Add(cache);
            }
            // Detaching first keeps one attachment per server however many caches it registers, so
            // the single detach in RemoveCaches removes it.
            var remoteServerConnection = remoteServerConnectionService.TryGetRemoteServerConnection(serverId);
            remoteServerConnection.StateChanged -= HandleRemoteServerConnectionStateChanged;
            remoteServerConnection.StateChanged += HandleRemoteServerConnectionStateChanged;
        }

        public void RemoveCaches(ServerId serverId)
        {
            Log.Debug("Removing caches for server {0}", serverId);
            lock (cacheBaseCollections)
            {
                // Removing a server that has no caches does nothing.
                cacheBaseCollections.Remove(serverId);
            }
            remoteServerConnectionService.TryGetRemoteServerConnection(serverId).StateChanged -= HandleRemoteServerConnectionStateChanged;
        }

        public void ClearCaches(ServerId serverId)
        {
            Log.Debug("Clearing caches for server {0}", serverId);
            lock (cacheBaseCollections)
            {
                GetCachesOrThrow(serverId).ClearAll();
            }
        }

        public T GetCache<T>(ServerId serverId)
            where T : class, IBaseCache
        {
            lock (cacheBaseCollections)
            {
                // Throws if the server has no collection or nothing is registered under T.
                return GetCachesOrThrow(serverId).Get<T>();
            }
        }

        public T TryGetCache<T>(ServerId serverId) where T : class, IBaseCache
        {
            lock (cacheBaseCollections)
            {
                if (!cacheBaseCollections.TryGetValue(serverId, out var cacheCollection))
                {
                    // A server that never registered caches gives null here instead of an
                    // exception.
                    return default(T);
                }
                return cacheCollection.TryGet<T>();
            }
        }

        public IReadOnlyList<T> GetAllCaches<T>()
            where T : class, IBaseCache
        {
            lock (cacheBaseCollections)
            {
                // Servers with no cache under T are skipped, so the result may be empty. It is a
                // new list built while the lock is held.
                return cacheBaseCollections.Values.Select(collection => collection.TryGet<T>()).Where(cache => cache is not null).ToList();
            }
        }

        public void StartCaches(ServerId serverId)
        {
            Log.Debug("Starting caches for server {0}", serverId);
            lock (cacheBaseCollections)
            {
                // Runs the two-pass start of CacheBaseCollection.StartAll while the lock is held.
                GetCachesOrThrow(serverId).StartAll();
            }
        }

        public void StopCaches(ServerId serverId)
        {
            Log.Debug("Stopping caches for server {0}", serverId);
            lock (cacheBaseCollections)
            {
                GetCachesOrThrow(serverId).StopAll();
            }
        }

        /// <summary>
        /// If a connection is restored after a connection loss the caches need to be updated with current information
        /// </summary>
        private void HandleRemoteServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
        {
            // Only the start of a reconnection attempt triggers a flush; every other state change
            // is ignored.
            if (serverConnectionStateChangedEventArgs.NewConnectionState == ServerConnectionState.ReconnectionAttemptStarted)
            {
                Log.Debug("Flushing caches for server {0}", serverConnectionStateChangedEventArgs.ServerId);
                lock (cacheBaseCollections)
                {
                    GetCachesOrThrow(serverConnectionStateChangedEventArgs.ServerId)?.FlushAll();
                }
            }
        }

        /// <summary>
        /// Callers take the dictionary lock before calling this.
        /// </summary>
        private CacheBaseCollection GetCachesOrThrow(ServerId serverId)
        {
            if (!cacheBaseCollections.TryGetValue(serverId, out var caches))
            {
                throw new CacheNotFoundException("No caches could be found on the server " + serverId);
            }
            return caches;
        }
    }
}
