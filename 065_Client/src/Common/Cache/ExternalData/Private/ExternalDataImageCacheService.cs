/*
 * Keeps downloaded image bytes in one least-recently-used cache shared by all servers, keyed by
 * server and image URI. Every access goes through the Guard's Write. A server's entries are
 * dropped when the server is removed or its cache is flushed, and Clear empties both the base
 * state and the image cache.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Common.Cache.ExternalData.Private;

[SingleInstance]
internal class ExternalDataImageCacheService : AggregatedCacheServiceBase, IExternalDataImageCacheService
{
    private readonly Guard<LRUCache<(ServerId ServerId, Uri ImageUri), byte[]>> lruCache;

    public ExternalDataImageCacheService(IServerInformationService serverInformationService,
        Func<ServerCacheInfo> cacheInfoProvider)
        : base(serverInformationService, cacheInfoProvider)
    {
        lruCache = new Guard<LRUCache<(ServerId ServerId, Uri ImageUri), byte[]>>(new LRUCache<(ServerId ServerId, Uri ImageUri), byte[]>());
    }

    /// <inheritdoc />
    public void AddOrUpdate((ServerId ServerId, Uri ImageUri) key, byte[] imageData)
    {
        lruCache.Write(cache => cache.AddOrUpdate(key, imageData));
    }

    /// <inheritdoc />
    public bool TryGetValue((ServerId ServerId, Uri ImageUri) key, out byte[] imageData)
    {
        // The lookup runs under Write because PromoteAndGetValue marks the entry as most recently
        // used, which changes the cache.
        imageData = lruCache.Write(cache =>
        {
            if (!cache.ContainsKey(key))
            {
                return null;
            }

            return cache.PromoteAndGetValue(key);
        });

        // Absence is signalled by null, so a null array stored through AddOrUpdate is reported as
        // a miss.
        return imageData is not null;
    }

    /// <inheritdoc />
    public override void Clear()
    {
        base.Clear();
        lruCache.Write(cache => cache.Clear());
    }

    /// <inheritdoc />
    protected override void OnServerRemoved(ServerId serverId)
    {
        base.OnServerRemoved(serverId);
        RemoveAllWithServerId(serverId);
    }

    /// <inheritdoc />
    protected override Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
    {
        RemoveAllWithServerId(serverId);
        return Task.CompletedTask;
    }

    private void RemoveAllWithServerId(ServerId serverId)
    {
        // Removes every entry whose key carries this server, whatever its URI.
        lruCache.Write(cache => cache.RemoveAll(kvp => kvp.Key.ServerId == serverId));
    }
}
