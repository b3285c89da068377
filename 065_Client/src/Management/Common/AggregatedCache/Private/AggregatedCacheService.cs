/*
 * Keeps a set of aggregated caches in step with which servers exist, are connected, and grant the
 * current user permission. Initialize subscribes to the server events and initializes each cache.
 * Each handler then asks every cache, through HasPermission on that server's user permissions,
 * whether to add or drop the server. Adding a server also subscribes to that server's permission
 * cache, so that later permission changes re-evaluate each cache; removing a server unsubscribes.
 * Cache calls are started without awaiting and are handed to CrashOnFaulted.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Server.UserPermission.EventArgsTypes;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Management.Common.AggregatedCache.Private
{
    public class AggregatedCacheService : IAggregatedCacheService
    {
        private readonly IServerInformationService serverInformationService;
        private readonly ICacheService cacheService;
        /// <summary>
        /// Materialized with ToList in the constructor, so every handler enumerates the same cache
        /// instances rather than re-running the injected sequence.
        /// </summary>
        private readonly IEnumerable<IAggregatedCache> aggregatedCaches;

        public AggregatedCacheService(IServerInformationService serverInformationService, ICacheService cacheService, IEnumerable<IAggregatedCache> aggregatedCaches)

        {
            this.serverInformationService = serverInformationService;
            this.cacheService = cacheService;
            this.aggregatedCaches = aggregatedCaches.ToList();
        }

        /// <summary>
        /// Expected to run once. A second call would attach every handler again, so each event
        /// would be processed twice.
        /// </summary>
        public void Initialize()
        {
            serverInformationService.ServerAdded += HandleServerAdded;
            serverInformationService.ServerRemoving += HandleServerRemoving;
            serverInformationService.ServerConnectionStateChanged += HandleStateChanged;
            foreach (var aggregatedCache in aggregatedCaches)
            {
                aggregatedCache.Initialize();
            }
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                // The handler is attached before the permissions are read. A permission change
                // that arrives after the read therefore still reaches
                // HandleUserPermissionsChanged.
                var userPermissionCache = cacheService.GetCache<IUserPermissionCache>(serverId);
                userPermissionCache.PermissionsChanged += HandleUserPermissionsChanged;

                var userPermissions = GetUserPermissions(serverId);
                foreach (var aggregatedCache in aggregatedCaches)
                {
                    // Only caches that accept these permissions receive the server. The other
                    // caches are not told to remove it here.
                    if (aggregatedCache.HasPermission(userPermissions))
                    {
                        aggregatedCache.AddServerAsync(serverId).CrashOnFaulted();
                    }
                }
            }
        }

        private void HandleServerRemoving(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                var userPermissionCache = cacheService.GetCache<IUserPermissionCache>(serverId);
                userPermissionCache.PermissionsChanged -= HandleUserPermissionsChanged;

                // Every cache gets the remove call regardless of permission, including caches that
                // never added this server.
                foreach (var aggregatedCache in aggregatedCaches)
                {
                    aggregatedCache.RemoveServerAsync(serverId).CrashOnFaulted();
                }
            }
        }

        private void HandleStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Only a Connected to Reconnecting transition notifies the caches. For example,
            // Disconnected to Reconnecting triggers nothing.
            if (e.PreviousConnectionState == ServerConnectionState.Connected && e.NewConnectionState == ServerConnectionState.Reconnecting)
            {
                foreach (var aggregatedCache in aggregatedCaches)
                {
                    aggregatedCache.NotifyServerReconnectingAsync(e.ServerId).CrashOnFaulted();
                }
            }
            else if (e.NewConnectionState == ServerConnectionState.Connected)
            {
                // Any transition into Connected re-checks permissions, and each cache then either
                // adds or removes the server. For example, if permissions were withdrawn while the
                // server was offline, RemoveServerAsync runs on reconnect.
                var userPermissions = GetUserPermissions(e.ServerId);
                foreach (var aggregatedCache in aggregatedCaches)
                {
                    if (aggregatedCache.HasPermission(userPermissions))
                    {
                        aggregatedCache.AddServerAsync(e.ServerId).CrashOnFaulted();
                    }
                    else
                    {
                        aggregatedCache.RemoveServerAsync(e.ServerId).CrashOnFaulted();
                    }
                }
            }
        }

        private void HandleUserPermissionsChanged(object sender, Client.Configuration.Server.UserPermission.PermissionsChangedEventArgs e)
        {
            foreach (var aggregatedCache in aggregatedCaches)
            {
                // Acts only when the outcome flips. True to false removes the server, false to
                // true adds it, and an unchanged outcome does nothing.
                var oldHasPermission = aggregatedCache.HasPermission(e.OldPermissions);
                var newHasPermission = aggregatedCache.HasPermission(e.NewPermissions);

                if (oldHasPermission && !newHasPermission)
                {
                    aggregatedCache.RemoveServerAsync(e.ServerId).CrashOnFaulted();
                }
                else if (!oldHasPermission && newHasPermission)
                {
                    aggregatedCache.AddServerAsync(e.ServerId).CrashOnFaulted();
                }
            }
        }

        /// <summary>
        /// Uses TryGetCache, which can return null. In that case a warning is logged and
        /// NoPermissions is returned, so callers evaluate the server as having no permissions
        /// instead of failing.
        /// </summary>
        private TotalUserPermissionsDto GetUserPermissions(ServerId serverId)
        {
            var cachedUserPermissions = cacheService.TryGetCache<IUserPermissionCache>(serverId);
            if (cachedUserPermissions == null)
            {
                Log.Warn("User permissions not available for server {0}",serverId);
                return TotalUserPermissionsDto.NoPermissions;
            }
            return cachedUserPermissions.Permissions;
        }
    }
}
