/*
 * Merges the user permissions from every server's IUserPermissionCache into one
 * TotalUserPermissionsDto and raises TotalPermissionsChanged each time that total is recomputed.
 * Start subscribes once to the server added, removing and removed notifications. For each added
 * server it listens to that server's cache flushes, and it stops listening while the server is
 * being removed. The total is recomputed on any flush, when an added server's cache had already
 * flushed, and after a removal, which is queued on the UI thread at background priority.
 */
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Common.Cache.Permission.Private
{
    [SingleInstance]
    internal class UserPermissionsCacheService : IUserPermissionsCacheService
    {
        private readonly IServerInformationService serverInformationService;
        private readonly ICacheService cacheService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Guards isStarted so that concurrent Start calls subscribe the server handlers only once.
        /// </summary>
        private readonly object syncRoot = new object();

        private bool isStarted;
        private TotalUserPermissionsDto totalPermissions;

        public UserPermissionsCacheService(IServerInformationService serverInformationService, ICacheService cacheService, IDispatcherService dispatcherService)
        {
            this.serverInformationService = serverInformationService;
            this.cacheService = cacheService;
            this.dispatcherService = dispatcherService;
            // Goes through the property setter, so TotalPermissionsChanged is raised here, but no
            // handler can be attached yet.
            TotalPermissions = TotalUserPermissionsDto.NoPermissions;
        }

        /// <inheritdoc />
        public event EventHandler TotalPermissionsChanged;

        /// <inheritdoc />
        public TotalUserPermissionsDto TotalPermissions
        {
            get => totalPermissions;
            private set
            {
                totalPermissions = value;
                TotalPermissionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc/>
        public bool IsPermissionsFlushed { get; private set; }

        /// <inheritdoc/>
        public void Start()
        {
            lock (syncRoot)
            {
                // Repeated calls return early so the server handlers are never attached twice.
                if (isStarted)
                {
                    return;
                }
                isStarted = true;
                serverInformationService.ServerAdded += HandleServerAdded;
                serverInformationService.ServerRemoving += HandleServerRemoving;
                serverInformationService.ServerRemoved += HandleServerRemoved;
            }
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            bool anyServerAlreadyFlushed = false;
            foreach (var serverId in e.ServerIds)
            {
                var userPermissionCache = cacheService.GetCache<IUserPermissionCache>(serverId);
                userPermissionCache.FlushPerformed += AnyUserPermissionCacheFlushed;
                // A cache that flushed before this subscription will not report that earlier
                // flush, so the total is recomputed directly below.
                if (userPermissionCache.HasBeenFlushed)
                {
                    anyServerAlreadyFlushed = true;
                }
            }
            if (anyServerAlreadyFlushed)
            {
                AggregatePermissions();
            }
        }

        private void HandleServerRemoving(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                var userPermissionCache = cacheService.GetCache<IUserPermissionCache>(serverId);
                // The cache is fetched while the server is still being removed; GetCache throws
                // CacheNotFoundException once the server has no registered caches.
                userPermissionCache.FlushPerformed -= AnyUserPermissionCacheFlushed;
            }
        }

        private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // Recomputes from the caches that remain, so the removed server's permissions drop out
            // of the total.
            dispatcherService.BeginDispatchOnUIThread(AggregatePermissions, DispatcherPriority.Background);
        }

        private void AnyUserPermissionCacheFlushed(object sender, EventArgs e)
        {
            AggregatePermissions();
        }

        private void AggregatePermissions()
        {
            var caches = cacheService.GetAllCaches<IUserPermissionCache>();
            var totalPermissions = new TotalUserPermissionsDto();
            // Starts from an empty DTO and merges each cache's permissions in turn; with no caches
            // the result is that fresh empty DTO.
            totalPermissions = caches.Aggregate(totalPermissions, (current, cache) => current.MergePermissions(cache.Permissions));
            // This is set before TotalPermissions, so TotalPermissionsChanged handlers already see
            // the new value.
            IsPermissionsFlushed = caches.Any(c => c.HasBeenFlushed);
            TotalPermissions = totalPermissions;
        }
    }
}
