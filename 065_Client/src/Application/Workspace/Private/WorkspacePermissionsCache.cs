/*
 * Keeps two permission sets for the workspace UI: the selected server's set and a merge of every
 * server's user-permission cache. A change event is raised each time either set is assigned.
 * Nothing is tracked until Start subscribes to server selection and server add and remove events;
 * before that, both sets are NoPermissions and IsPermissionsFlushed is false. A flush of any
 * watched cache refreshes the selected server's set if that server's cache has flushed, and always
 * rebuilds the merge. Removing a server unhooks its flush handler, then rebuilds the merge later
 * on the UI thread.
 */
namespace Client.Application.Workspace.Private
{
    using System.Windows.Threading;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.UIDispatcher;

    using Client.Common.Cache;
    using Client.Configuration.Server.UserPermission;

    using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

    [SingleInstance]
    internal class WorkspacePermissionsCache : IWorkspacePermissionsCache
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICacheService cacheService;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Guards only the one-time subscription in Start.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Ensures repeated or concurrent Start calls subscribe the handlers once.
        /// </summary>
        private bool isStarted;

        private TotalUserPermissionsDto currentPermissions;
        private TotalUserPermissionsDto totalPermissions;

        public WorkspacePermissionsCache(
            IServerInformationService serverInformationService,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            IDispatcherService dispatcherService)
        {
            this.serverInformationService = serverInformationService;
            this.serverSelectionService = serverSelectionService;
            this.cacheService = cacheService;
            this.dispatcherService = dispatcherService;

            // Empty handlers keep both events non-null, so the setters below can raise them
            // without null checks, even during construction.
            this.CurrentPermissionsChanged += (param0, param1) => { return; };
            this.TotalPermissionsChanged += (param0, param1) => { return; };

            // Assigning through the setters raises each change event once during construction.
            this.CurrentPermissions = TotalUserPermissionsDto.NoPermissions;
            this.TotalPermissions = TotalUserPermissionsDto.NoPermissions;
        }

        public event System.EventHandler CurrentPermissionsChanged;

        public event System.EventHandler TotalPermissionsChanged;

        public TotalUserPermissionsDto CurrentPermissions
        {
            get
            {
                return this.currentPermissions;
            }

            // Raises the event on every assignment, even when the same object is set again.
            private set
            {
                this.currentPermissions = value;
                this.CurrentPermissionsChanged(this, System.EventArgs.Empty);
            }
        }

        public TotalUserPermissionsDto TotalPermissions
        {
            get
            {
                return this.totalPermissions;
            }

            private set
            {
                this.totalPermissions = value;
                this.TotalPermissionsChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Follows the selected server's cache. HandleSelectedServerChanging can set it back to
        /// false when switching to an unflushed server.
        /// </summary>
        public bool IsPermissionsFlushed { get; private set; }

        public void Start()
        {
            lock (this.syncRoot)
            {
                if (!this.isStarted)
                {
                    this.isStarted = true;
                    this.serverSelectionService.SelectedServerChanging += this.HandleSelectedServerChanging;
                    this.serverInformationService.ServerAdded += this.HandleServerAdded;
                    this.serverInformationService.ServerRemoving += this.HandleServerRemoving;
                    this.serverInformationService.ServerRemoved += this.HandleServerRemoved;
                }
            }
        }

        private void HandleSelectedServerChanging(object sender, SelectedServerChangedEventArgs e)
        {
            // Switching to ServerId.Empty updates nothing, so the previous server's permissions
            // and flushed state remain.
            if (e.NewServerId != ServerId.Empty)
            {
                var cache = this.cacheService.GetCache<IUserPermissionCache>(e.NewServerId);

                // The flag is set before CurrentPermissions, so CurrentPermissionsChanged handlers
                // such as the Acs permission service see the matching flushed state in
                // GetWorkspaceAccess.
                this.IsPermissionsFlushed = cache.HasBeenFlushed;
                this.CurrentPermissions = cache.Permissions;
            }
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            // Merges right away only if at least one new cache has already flushed. Unflushed
            // caches trigger the merge later through FlushPerformed.
            var flushed = false;

            foreach (var serverId in e.ServerIds)
            {
                var cache = this.cacheService.GetCache<IUserPermissionCache>(serverId);
                cache.FlushPerformed += this.AnyUserPermissionCacheFlushed;

                if (cache.HasBeenFlushed)
                {
                    flushed = true;
                }
            }

            if (flushed)
            {
                this.AggregatePermissions();
            }
        }

        private void HandleServerRemoving(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                var cache = this.cacheService.GetCache<IUserPermissionCache>(serverId);
                // Removes the FlushPerformed handler that HandleServerAdded attached to this
                // server's cache.
                cache.FlushPerformed -= this.AnyUserPermissionCacheFlushed;
            }
        }

        private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // The merge is queued on the UI thread at background priority rather than run inline,
            // so TotalPermissionsChanged fires on that thread.
            this.dispatcherService.BeginDispatchOnUIThread(this.AggregatePermissions, DispatcherPriority.Background);
        }

        /// <summary>
        /// For example, if server B flushes while the selected server A has not,
        /// IsPermissionsFlushed and CurrentPermissions stay unchanged, but TotalPermissions is
        /// still rebuilt.
        /// </summary>
        private void AnyUserPermissionCacheFlushed(object sender, System.EventArgs e)
        {
            var selectedServerId = this.serverSelectionService.SelectedServerId;
            if (selectedServerId != ServerId.Empty)
            {
                var cache = this.cacheService.GetCache<IUserPermissionCache>(selectedServerId);
                if (cache.HasBeenFlushed)
                {
                    this.IsPermissionsFlushed = true;
                    this.CurrentPermissions = cache.Permissions;
                }
            }

            this.AggregatePermissions();
        }

        private void AggregatePermissions()
        {
            // Starts from a new DTO and folds in each cache through the return value of
            // MergePermissions. With no caches, the result is that new DTO.
            var mergedPermissions = new TotalUserPermissionsDto();

            foreach (var cache in this.cacheService.GetAllCaches<IUserPermissionCache>())
            {
                mergedPermissions = mergedPermissions.MergePermissions(cache.Permissions);
            }

            // A single assignment, so TotalPermissionsChanged fires once per merge.
            this.TotalPermissions = mergedPermissions;
        }
    }
}
