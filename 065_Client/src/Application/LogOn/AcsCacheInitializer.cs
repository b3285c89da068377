using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras;
using Client.Configuration.Server.UserPermission;
using Client.LiveView.Views.Private.Process;

namespace Client.Application.LogOn
{
    /// <summary>
    /// The ACS caches of one server: user permissions, cameras and views (the views read the server's camera cache).
    /// Log-on ends only once the permissions have been read.
    /// </summary>
    public class AcsCacheInitializer : ICacheInitializer, Private.ICacheInitializer
    {
        private readonly ICacheService cacheService;
        private readonly IDispatcherService dispatcherService;
        private readonly Func<ServerId, UserPermissionCache> userPermissionCacheProvider;
        private readonly Func<ServerId, CameraCache> cameraCacheProvider;
        private readonly Func<ICameraCache, ServerId, ViewCache> viewCacheProvider;

        public AcsCacheInitializer(
            ICacheService cacheService,
            IDispatcherService dispatcherService,
            Func<ServerId, UserPermissionCache> userPermissionCacheProvider,
            Func<ServerId, CameraCache> cameraCacheProvider,
            Func<ICameraCache, ServerId, ViewCache> viewCacheProvider)
        {
            this.cacheService = cacheService;
            this.dispatcherService = dispatcherService;
            this.userPermissionCacheProvider = userPermissionCacheProvider;
            this.cameraCacheProvider = cameraCacheProvider;
            this.viewCacheProvider = viewCacheProvider;
        }

        public async Task AddAndStartCachesAsync(ServerId serverId)
        {
            // The caches are created and added on the UI thread before they are started.
            await dispatcherService.DispatchOnUIThreadAsync(
                () =>
                {
                    cacheService.AddCache(serverId, userPermissionCacheProvider(serverId));
                    var cameraCache = cameraCacheProvider(serverId);
                    cacheService.AddCache(serverId, cameraCache);
                    cacheService.AddCache(serverId, viewCacheProvider(cameraCache, serverId));
                },
                DispatcherPriority.Background);

            cacheService.StartCaches(serverId);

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
