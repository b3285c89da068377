/*
 * Holds one server's caches keyed by the type they were registered under, so one instance may sit
 * under several types. Lifecycle operations run over each distinct instance once.
 */
using Telvonex.Core.Logging;
namespace Client.Common.Cache.Private
{
    internal class CacheBaseCollection
    {
        private readonly Dictionary<Type, IBaseCache> caches = new Dictionary<Type, IBaseCache>();
        public void Add<T>(T cache) where T : IBaseCache
        {
            // Dictionary.Add throws if a cache is already registered under T.
            caches.Add(typeof(T), cache);
        }

        public T Get<T>() where T : IBaseCache
        {
            IBaseCache result;
            if (!caches.TryGetValue(typeof(T), out result))
            {
                throw new CacheNotFoundException($"The cache could not be found for type {typeof(T)}");
            };

            return (T)result;
        }

        /// <summary>
        /// Unlike Get, a missing type yields default(T), which is null for reference types, instead
        /// of an exception.
        /// </summary>
        public T TryGet<T>()
        {
            IBaseCache result;
            caches.TryGetValue(typeof(T), out result);
            return (T)result;
        }

        public void StartAll()
        {
            Log.Debug("StartAll");
            // Two passes: every cache that updates on start begins updating before any of them
            // runs UpdateAll.
            foreach (var cache in GetUniqueCacheInstances())
            {
                if (cache.UpdateOnStart)
                {
                    cache.StartUpdating();
                }
            }
            foreach (var cache in GetUniqueCacheInstances())
            {
                if (cache.UpdateOnStart)
                {
                    cache.UpdateAll();
                }
            }
        }

        public void StopAll()
        {
            Log.Debug("StopAll");
            foreach (var cache in GetUniqueCacheInstances())
            {
                cache.StopUpdating();
            }
        }

        public void ClearAll()
        {
            Log.Debug("ClearAll");
            foreach (var cache in GetUniqueCacheInstances())
            {
                cache.Clear();
            }
        }

        public void FlushAll()
        {
            Log.Debug("FlushAll");
            foreach (var cache in GetUniqueCacheInstances())
            {
                cache.RequestFlush();
            }
        }

        private IEnumerable<IBaseCache> GetUniqueCacheInstances()
        {
            // An instance registered under several types is visited only once, because instances
            // are compared by reference.
            return caches.Values.Distinct((x, y) => ReferenceEquals(x, y));
        }
    }
}
