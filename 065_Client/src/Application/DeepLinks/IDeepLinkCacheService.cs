using System;
using System.Collections.Generic;

namespace Client.Application.DeepLinks;

/// <summary>
/// Interface for deep link cache service.
/// </summary>
public interface IDeepLinkCacheService
{
    /// <summary>
    /// Event occurs when a new deep link is added.
    /// </summary>
    event EventHandler<EventArgs> DeepLinkAdded;

    /// <summary>
    /// Cache deep link.
    /// </summary>
    /// <param name="deepLink">Deep link to be added.</param>
    void AddDeepLink(string deepLink);

    /// <summary>
    /// Gets cached deep link.
    /// </summary>
    /// <param name="deepLink">Cached deep link.</param>
    /// <param name="cacheType">Type of the cache to return. If not specified, it will return any first found deep link.</param>
    /// <returns>True if cache exists.</returns>
    bool TryGetDeepLink(out IDictionary<string, string> deepLink, CacheType? cacheType = null);

    /// <summary>
    /// Parses deep link string.
    /// </summary>
    /// <param name="deepLink">Deep link string.</param>
    /// <returns>Parsed parameters as dictionary.</returns>
    IDictionary<string, string> ParseDeepLink(string deepLink);
}
