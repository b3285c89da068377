/*
 * Caches items of one type in a private MemoryCache, building missing ones with a caller-supplied
 * async factory and storing them unless they are null or an empty collection. Each stored key is
 * also recorded in a list guarded by a one-slot semaphore, so Clear can evict exactly the keys
 * this service added, while Remove drops one key from both the cache and the list. Dispose
 * releases the semaphore and the cache once.
 */
using System.Collections;
using Microsoft.Extensions.Caching.Memory;

namespace Telvonex.Vehicle.Data.Cache;

/// <summary>
/// Represents service for <see cref="ICacheService{TItem}" />.
/// </summary>
/// <typeparam name="TItem">The type of item.</typeparam>
internal sealed class CacheService<TItem> : ICacheService<TItem>, IDisposable
{
    #region Private variables.

    private readonly MemoryCache memoryCache = new(new MemoryCacheOptions());
    /// <summary>
    /// Lists the keys added through GetOrCreateAsync, which Clear uses to know which entries to
    /// evict.
    /// </summary>
    private readonly IList<object> cacheKeys = new List<object>();
    private readonly SemaphoreSlim semaphoreSlimLock = new(1);
    /// <summary>
    /// Bounds how long Clear waits for the lock.
    /// </summary>
    private readonly TimeSpan timeOutLock = TimeSpan.FromMilliseconds(10);
    private bool isDisposed;

    #endregion

    #region Public members.

    /// <inheritdoc cref="ICacheService{TItem}.GetOrCreateAsync(object, Func{Task{TItem}}, MemoryCacheEntryOptions)" />
    public async Task<TItem> GetOrCreateAsync(object key, Func<Task<TItem>> createItemAsync, MemoryCacheEntryOptions memoryCacheEntryOptions = null)
    {
        TItem cacheEntry;
        if (!memoryCache.TryGetValue(key, out cacheEntry))
        {
            cacheEntry = await createItemAsync();

            // Null results and empty collections are returned but not stored, so the factory runs
            // again on the next call; for example, an empty list has Count 0 and is skipped.
            if (IsNotNullOrEmpty(cacheEntry))
            {
                try
                {
                    // The key list is updated under the lock before the value is set, so Clear can
                    // find every key whose entry is in the cache.
                    await semaphoreSlimLock.WaitAsync();
                    if (!cacheKeys.Contains(key))
                    {
                        cacheKeys.Add(key);
                    }
                }
                finally
                {
                    semaphoreSlimLock.Release();
                }

                memoryCache.Set(key, cacheEntry, memoryCacheEntryOptions ?? CacheHelper.GetCacheEntryOptions(60, 3600));
            }
        }

        return cacheEntry;
    }

    /// <inheritdoc cref="ICacheService{TItem}.Remove(object)" />
    public void Remove(object key)
    {
        memoryCache.Remove(key);

        try
        {
            semaphoreSlimLock.Wait();
            cacheKeys.Remove(key);
        }
        finally
        {
            semaphoreSlimLock.Release();
        }
    }

    /// <inheritdoc cref="ICacheService{TItem}.Clear" />
    public void Clear()
    {
        // Clear goes on with eviction even if the 10 ms wait fails.
        bool lockTaken = semaphoreSlimLock.Wait(timeOutLock);

        try
        {
            for (int index = 0; index < cacheKeys.Count; index++)
            {
                if (cacheKeys[index] is not null)
                {
                    memoryCache.Remove(cacheKeys[index]);
                }
            }

            cacheKeys.Clear();
        }
        finally
        {
            // Releasing only after a successful wait keeps the semaphore count at one.
            if (lockTaken)
            {
                semaphoreSlimLock.Release();
            }
        }
    }

    #endregion

    #region IDisposable implementation.

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    void Dispose(bool disposing)
    {
        if (!isDisposed)
        {
            if (disposing)
            {
                semaphoreSlimLock?.Dispose();
                memoryCache?.Dispose();
            }

            isDisposed = true;
        }
    }

    #endregion

    #region Private members.

    private static bool IsNotNullOrEmpty(TItem item)
    {
        // Non-collection values pass when not null, so a value type such as 0 is cached.
        if (item is ICollection collection)
        {
            return collection.Count > 0;
        }

        return item != null;
    }

    #endregion
}
