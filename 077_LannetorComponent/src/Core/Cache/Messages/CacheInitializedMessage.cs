using Lannetor.Component.Core.Cache.Enums;

namespace Lannetor.Component.Core.Cache.Messages;

/// <summary>
/// Published on the bus when a cache has been filled from the audio server.
/// </summary>
public class CacheInitializedMessage
{
    public required CacheType Type { get; init; }
}
