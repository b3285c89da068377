using Microsoft.Extensions.Caching.Memory;

namespace Telvonex.Vehicle.Data.Cache;

/// <summary>
/// A typed cache store. Disposing it releases the store.
/// </summary>
public interface ICacheService<TItem> : IDisposable
{
    /// <summary>
    /// Get a cache value with a key or if key is not found in cache it will create a value with the createItem function and save with the options provided in the memoryCacheEntryOptions argument
    /// </summary>
    /// <param name="key">Cache key</param>
    /// <param name="createItem">Create value if key is not found</param>
    /// <param name="memoryCacheEntryOptions">Pass in options to have custom cache expiration</param>
    public Task<TItem> GetOrCreateAsync(object key, Func<Task<TItem>> createItem, MemoryCacheEntryOptions memoryCacheEntryOptions = default);

    /// <summary>
    /// Removes an entry based on the key from the store
    /// </summary>
    /// <param name="key">Key to remove item from</param>
    public void Remove(object key);

    /// <summary>
    /// Clears all the keys from the store
    /// </summary>
    public void Clear();
}
