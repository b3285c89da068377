/*
 * Adds and starts the caches for one server, and later stops and removes them.
 * AddAndStartCachesAsync builds the server's user permission cache through the factory on the UI
 * thread at background priority. It then registers that cache with the cache service, starts the
 * server's caches and starts the two shared permission caches. It finishes only once the new user
 * permission cache has flushed for the first time. StopAndRemoveCachesAsync runs stop, clear and
 * remove for the server inside one UI-thread dispatch.
 */
using System;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using Client.Application.Workspace;
using Client.Common.Cache;
using Client.Common.Cache.Permission;
using Client.Configuration.Server.UserPermission;

namespace Client.Application.LogOn
{
    public class AcmCacheInitializer : ICacheInitializer, Private.ICacheInitializer
    {
        private readonly ICacheService cacheService;
        private readonly IDispatcherService dispatcherService;
        private readonly Lazy<IWorkspacePermissionsCache> workspacePermissionsCache;
        /// <summary>
        /// Factory that makes a new user permission cache for a given server id; each
        /// AddAndStartCachesAsync call invokes it once.
        /// </summary>
        private readonly Func<ServerId, IUserPermissionCache> userPermissionCacheProvider;
        private readonly Lazy<IUserPermissionsCacheService> userPermissionsCacheService;

        public AcmCacheInitializer(
            ICacheService cacheService,
            IDispatcherService dispatcherService,
            Lazy<IWorkspacePermissionsCache> workspacePermissionsCache,
            Func<ServerId, IUserPermissionCache> userPermissionCacheProvider,
            Lazy<IUserPermissionsCacheService> userPermissionsCacheService
        )
        {
            this.cacheService = cacheService;
            this.dispatcherService = dispatcherService;
            this.workspacePermissionsCache = workspacePermissionsCache;
            this.userPermissionCacheProvider = userPermissionCacheProvider;
            this.userPermissionsCacheService = userPermissionsCacheService;
        }

        public async System.Threading.Tasks.Task AddAndStartCachesAsync(ServerId serverId)
        {
            // Awaited so the cache is registered before StartCaches and the GetCache lookup below
            // run for the same server id.
            await dispatcherService.DispatchOnUIThreadAsync(
                () =>
                {
                    var usePermissionCache = this.userPermissionCacheProvider(serverId);
                    this.cacheService.AddCache(serverId, usePermissionCache);
                },
                DispatcherPriority.Background
            );

            cacheService.StartCaches(serverId);

            // The shared permission caches are created lazily on first use and started
            // again for each server that is added.
            workspacePermissionsCache.Value.Start();
            userPermissionsCacheService.Value.Start();

            // Callers awaiting this method wait until the server's user permission cache has
            // completed its first flush.
            await this.cacheService.GetCache<IUserPermissionCache>(serverId).WaitForFirstFlushAsync();
        }

        public async System.Threading.Tasks.Task StopAndRemoveCachesAsync(ServerId serverId)
        {
            await dispatcherService.DispatchOnUIThreadAsync(
                () =>
                {

                    // The order is stop, then clear, then remove, all within the same dispatched
                    // action.
                    cacheService.StopCaches(serverId);
                    cacheService.ClearCaches(serverId);
                    cacheService.RemoveCaches(serverId);
                },
                DispatcherPriority.Background
            );
        }
    }
}
