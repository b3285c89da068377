using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.Common.Cache
{
    /// <summary>
    /// Combines the caches of all servers and follows the state of their flushes.
    /// </summary>
    public interface IAggregatedCacheService
    {
        /// <summary>
        /// Raised after a server's cache has been flushed.
        /// </summary>
        event EventHandler<FlushPerformedEventArgs> FlushPerformed;

        /// <summary>
        /// True only when every server has been flushed.
        /// </summary>
        bool IsAllServersFlushed();

        bool IsAnyServerFlushed();

        /// <summary>
        /// Flushed means the first flush has finished, while Flushing means a flush is still
        /// running.
        /// </summary>
        bool IsServerFlushed(ServerId serverId);

        bool IsServerFlushing(ServerId serverId);

        void Start();

        void Stop();

        /// <summary>
        /// Clear empties the cached data, while Stop only stops the updates.
        /// </summary>
        void Clear();
    }
}
