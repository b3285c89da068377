using System.Collections.Concurrent;
using Lannetor.Component.Core.Cache.Enums;

namespace Lannetor.Component.Core.Cache;

public class CacheStateManager : ICacheStateManager
{
    public CacheStateManager()
    {
        Reset();
    }

    public ConcurrentDictionary<CacheType, bool> CachesInitialized { get; } = new();

    public void Reset()
    {
        foreach (var type in Enum.GetValues<CacheType>())
        {
            CachesInitialized[type] = false;
        }
    }
}
