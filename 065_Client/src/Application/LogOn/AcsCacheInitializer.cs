using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Permission;
using Client.Common.Cameras;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Server.UserPermission.Private;
using Client.LiveView.Views.Private.Process;
using Client.LiveView.Views.Process;

namespace Client.Application.LogOn
{
    /// <summary>
    /// The ACS caches of one server: user permissions with the licence status (one cache, found as IUserPermissionCache
    /// and IAcsUserPermissionCache), cameras and views (the views read the server's camera cache).
    /// Log-on ends only once the permissions have been read.
    /// </summary>
    public class AcsCacheInitializer : ICacheInitializer, Private.ICacheInitializer
    {
        private readonly ICacheService cacheService;
        private readonly IDispatcherService dispatcherService;
        private readonly Func<ServerId, AcsUserPermissionCache> userPermissionCacheProvider;
        private readonly Func<ServerId, CameraCache> cameraCacheProvider;
        private readonly Func<ICameraCache, ServerId, ViewCache> viewCacheProvider;
        private readonly Lazy<IWorkspacePermissionsCache> workspacePermissionsCache;
        private readonly Lazy<IUserPermissionsCacheService> userPermissionsCacheService;

        public AcsCacheInitializer(
            ICacheService cacheService,
            IDispatcherService dispatcherService,
            Func<ServerId, AcsUserPermissionCache> userPermissionCacheProvider,
            Func<ServerId, CameraCache> cameraCacheProvider,
            Func<ICameraCache, ServerId, ViewCache> viewCacheProvider,
            Lazy<IWorkspacePermissionsCache> workspacePermissionsCache,
            Lazy<IUserPermissionsCacheService> userPermissionsCacheService)
        {
            this.cacheService = cacheService;
            this.dispatcherService = dispatcherService;
            this.userPermissionCacheProvider = userPermissionCacheProvider;
            this.cameraCacheProvider = cameraCacheProvider;
            this.viewCacheProvider = viewCacheProvider;
            this.workspacePermissionsCache = workspacePermissionsCache;
            this.userPermissionsCacheService = userPermissionsCacheService;
        }

        public async Task AddAndStartCachesAsync(ServerId serverId)
        {
            // The caches are created and added on the UI thread before they are started.
            await dispatcherService.DispatchOnUIThreadAsync(
                () =>
                {
                    var userPermissionCache = userPermissionCacheProvider(serverId);
                    cacheService.AddCache<IUserPermissionCache>(serverId, userPermissionCache);
                    cacheService.AddCache<IAcsUserPermissionCache>(serverId, userPermissionCache);
                    var cameraCache = cameraCacheProvider(serverId);
                    cacheService.AddCache<ICameraCache>(serverId, cameraCache);
                    cacheService.AddCache<IViewCache>(serverId, viewCacheProvider(cameraCache, serverId));
                },
                DispatcherPriority.Background);

            cacheService.StartCaches(serverId);
            workspacePermissionsCache.Value.Start();
            userPermissionsCacheService.Value.Start();

            await cacheService.GetCache<IUserPermissionCache>(serverId).WaitForFirstFlushAsync();
        }

        public async Task StopAndRemoveCachesAsync(ServerId serverId)
        {
            await dispatcherService.DispatchOnUIThreadAsync(
                () =>
                {
                    cacheService.StopCaches(serverId);
                    cacheService.ClearCaches(serverId);
                    cacheService.RemoveCaches(serverId);
                },
                DispatcherPriority.Background);
        }
    }
}
