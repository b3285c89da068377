/*
 * Listens for two bus messages to keep the shared cache state current. When a cache reports it is
 * initialized, its flag is set and the whole flag set is republished. When the connection status
 * is anything other than Connected, the cache state manager is reset.
 */
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.Cache.Messages;
using MassTransit;

namespace Lannetor.Component.Core.Cache;

public class CacheStateConsumer :
    IConsumer<CacheInitializedMessage>,
    IConsumer<AamConnectionMessage>
{
    private readonly ICacheStateManager _cacheStateManager;
    private readonly IBus _bus;

    public CacheStateConsumer(ICacheStateManager cacheStateManager, IBus bus)
    {
        _cacheStateManager = cacheStateManager;
        _bus = bus;
    }

    public Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
        // Every status except Connected triggers the reset, not only one specific disconnected
        // value.
        if (context.Message.ConnectionStatus != AamConnectionStatus.Connected)
        {
            _cacheStateManager.Reset();
        }

        return Task.CompletedTask;
    }

    public async Task Consume(ConsumeContext<CacheInitializedMessage> context)
    {
        _cacheStateManager.CachesInitialized[context.Message.Type] = true;
        // ToDictionary gives subscribers a new dictionary, so later flag changes don't alter a
        // message that has already been published.
        await _bus.Publish(new CacheStateChangedMessage
        {
            CachesInitialized = _cacheStateManager.CachesInitialized.ToDictionary(),
            ChangedCache = context.Message.Type
        });
    }
}
