using Microsoft.Extensions.Caching.Memory;

namespace Telvonex.Vehicle.Data.Cache;

/// <summary>
/// Builds MemoryCacheEntryOptions that set both a sliding and an absolute expiry, with Normal
/// priority.
/// </summary>
internal static class CacheHelper
{
    /// <summary>
    /// Both values are in seconds. With the defaults, an entry goes after 60 seconds unread or 3600
    /// seconds in total, whichever comes first.
    /// </summary>
    internal static MemoryCacheEntryOptions GetCacheEntryOptions(int slidingExpirationInSeconds = 60, int absoluteExpirationInSeconds = 3600)
    {
        return new MemoryCacheEntryOptions()
            .SetSlidingExpiration(TimeSpan.FromSeconds(slidingExpirationInSeconds)) // By default the cache will expire after 1 minute of not being accessed
            .SetAbsoluteExpiration(TimeSpan.FromSeconds(absoluteExpirationInSeconds)) // By default the cache entry will expire after 1 hour
            .SetPriority(CacheItemPriority.Normal);
    }

    internal static MemoryCacheEntryOptions GetCacheEntryOptions(TimeSpan slidingExpiration, TimeSpan absoluteExpiration)
    {
        return new MemoryCacheEntryOptions()
            .SetSlidingExpiration(slidingExpiration)
            .SetAbsoluteExpiration(absoluteExpiration)
            .SetPriority(CacheItemPriority.Normal);
    }
}
