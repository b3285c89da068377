using System;

namespace Client.Application.DeepLinks;

/// <summary>
/// Interface for a deep link flush service, e.g. flush a cache after specific events have occurred.
/// </summary>
public interface IDeepLinkFlushService
{
    /// <summary>
    /// Occurs when cache has been flushed.
    /// </summary>
    event EventHandler<CacheTypeEventArgs> FlushPerformed;

    /// <summary>
    /// Start the service.
    /// </summary>
    void Start();

    /// <summary>
    /// Stop the service.
    /// </summary>
    void Stop();
}
