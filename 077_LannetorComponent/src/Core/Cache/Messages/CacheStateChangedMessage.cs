using Lannetor.Component.Core.Cache.Enums;

namespace Lannetor.Component.Core.Cache.Messages;

/// <summary>
/// Which caches are filled, sent after each one is; ChangedCache names the one that just was.
/// </summary>
public class CacheStateChangedMessage
{
    public required Dictionary<CacheType, bool> CachesInitialized { get; init; }

    public required CacheType ChangedCache { get; init; }
}
