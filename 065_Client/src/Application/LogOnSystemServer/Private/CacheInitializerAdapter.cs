/*
 * Subscribes to the server cache's add and remove events and starts or stops per-server caches for
 * every reported server id except this device's own. The event-raising thread is blocked until
 * that asynchronous work completes. Initialize must run before any server change is handled, and
 * each call adds another pair of handlers.
 */
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Servers.SystemServer;
using Telvonex.Core.DependencyInjection;

namespace Client.Application.LogOnSystemServer.Private
{
    [SingleInstance]
    internal class CacheInitializerAdapter : ICacheInitializerAdapter
    {
        private readonly Client.Application.LogOn.ICacheInitializer cacheInitializer;
        private readonly IRemoteServerConnectionService remoteServerConnectionService;
        private readonly IServerCache serverCache;

        public CacheInitializerAdapter(Client.Application.LogOn.ICacheInitializer cacheInitializer, IRemoteServerConnectionService remoteServerConnectionService,
                                       IServerCache serverCache)
        {
            this.cacheInitializer = cacheInitializer;
            this.remoteServerConnectionService = remoteServerConnectionService;
            this.serverCache = serverCache;
        }

        public void Initialize()
        {
            serverCache.ServersAdding += HandleServersAdding;
            serverCache.ServersRemoved += HandleServersRemoved;
        }

        private void HandleServersAdding(object sender, ServersChangedEventArgs e)
        {
            // Single throws unless exactly one remote server connection exists; that connection's
            // ServerId identifies this device, which is skipped.
            var thisDevice = remoteServerConnectionService.GetAllRemoteServerConnections().Single();

            // ToList materializes the query, so every AddAndStartCachesAsync call is already
            // started before the wait, and the additions run concurrently.
            var addCacheTasks = (from serverId in e.ServerIds
                                 where serverId != thisDevice.ServerId
                                 select cacheInitializer.AddAndStartCachesAsync(serverId)).ToList();
            // Blocks until all additions finish; if any task fails, WaitAll throws an
            // AggregateException back to the code that raised the event.
            System.Threading.Tasks.Task.WaitAll(addCacheTasks.ToArray());
        }

        private void HandleServersRemoved(object sender, ServersChangedEventArgs e)
        {
            var thisDevice = remoteServerConnectionService.GetAllRemoteServerConnections().Single();
            // Unlike the additions, removals are started and waited for one server at a time, in
            // event order.
            foreach (var serverId in e.ServerIds)
            {
                if (serverId != thisDevice.ServerId)
                    cacheInitializer.StopAndRemoveCachesAsync(serverId).Wait();
            }
        }
    }
}
