/*
 * Exposes a concurrent map of per-cache initialized flags and a Reset operation.
 */
using Lannetor.Component.Core.Cache.Enums;
using System.Collections.Concurrent;

namespace Lannetor.Component.Core.Cache;

public interface ICacheStateManager
{
    ConcurrentDictionary<CacheType, bool> CachesInitialized { get; }

    void Reset();
}
