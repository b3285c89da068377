namespace Client.Management.Common.AggregatedCache;

/// <summary>
/// Service for aggregated caches.
/// </summary>
public interface IAggregatedCacheService
{
    /// <summary>
    /// Initializes the service.
    /// </summary>
    void Initialize();
}
