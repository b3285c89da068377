using Telvonex.ClientCommunication.Servers;
using System.Collections.Generic;

namespace Client.Common.Cache
{
    /// <summary>
    /// Keeps the caches of each server, stored by server and by type.
    /// </summary>
    public interface ICacheService
    {
        /// <summary>
        /// T is the key under which the cache is stored.
        /// </summary>
        void AddCache<T>(ServerId serverId, T cache) where T : IBaseCache;

        void RemoveCaches(ServerId serverId);

        void ClearCaches(ServerId serverId);

        /// <summary>
        /// Get expects the cache to exist, while TryGet returns null when there is none.
        /// </summary>
        T GetCache<T>(ServerId serverId) where T : class, IBaseCache;

        T TryGetCache<T>(ServerId serverId) where T : class, IBaseCache;

        /// <summary>
        /// Returns the caches of type T from every server.
        /// </summary>
        IReadOnlyList<T> GetAllCaches<T>() where T : class, IBaseCache;

        /// <summary>
        /// Starts all caches of the given server.
        /// </summary>
        void StartCaches(ServerId serverId);

        /// <summary>
        /// Stops the updates, but the cached data stays in place.
        /// </summary>
        void StopCaches(ServerId serverId);
    }
}
