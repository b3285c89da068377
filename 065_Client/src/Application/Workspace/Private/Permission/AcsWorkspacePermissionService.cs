/*
 * Permission service registered with the AcsOnly attribute that answers from the workspace
 * permissions cache. The "current" flags come from the selected server's set and the "any" flags
 * from the merged total. Workspace access comes from the evaluator for that workspace, except that
 * every workspace gets Unknown until the cache reports a flush. PermissionsChanged is raised when
 * the selection changes, when either cached set changes, or when any application setting changes,
 * so listeners re-read everything on each of these.
 */
namespace Client.Application.Workspace.Private.Permission
{
    using System;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;

    using Client.Application.Workspace;
    using Client.Application.Workspace.Permission;
    using Client.Properties;

    [SingleInstance]
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class AcsWorkspacePermissionService : IWorkspacePermissionService
    {
        private readonly IWorkspacePermissionsCache workspacePermissionsCache;
        private readonly IPermissionEvaluatorProvider permissionEvaluatorProvider;

        public AcsWorkspacePermissionService(IWorkspacePermissionsCache workspacePermissionsCache, ISelectedWorkspaceService selectedWorkspaceService, IPermissionEvaluatorProvider permissionEvaluatorProvider)
        {
            this.workspacePermissionsCache = workspacePermissionsCache;
            this.permissionEvaluatorProvider = permissionEvaluatorProvider;

            // Each source's event args are passed through unchanged to PermissionsChanged
            // subscribers.
            selectedWorkspaceService.SelectedWorkspaceChanged +=
                (o, e) =>
                    {
                        this.OnPermissionsChanged(e);
                    };

            workspacePermissionsCache.CurrentPermissionsChanged +=
                (o, e) =>
                    {
                        this.OnPermissionsChanged(e);
                    };

            workspacePermissionsCache.TotalPermissionsChanged +=
                (o, e) =>
                    {
                        this.OnPermissionsChanged(e);
                    };

            // Any change to the default settings raises PermissionsChanged, whichever property
            // changed.
            Settings.Default.PropertyChanged +=
                (o, e) =>
                    {
                        this.OnPermissionsChanged(e);
                    };
        }

        public event EventHandler<EventArgs> PermissionsChanged;

        public bool CanManageSystemOnCurrentServer
        {
            get
            {
                return this.workspacePermissionsCache.CurrentPermissions.CanManageSystem;
            }
        }

        public bool CanManageSystemOnAnyServer
        {
            get
            {
                return this.workspacePermissionsCache.TotalPermissions.CanManageSystem;
            }
        }

        public bool CanAccessLiveVideoOnCurrentServer
        {
            get
            {
                return this.workspacePermissionsCache.CurrentPermissions.CanAccessLiveVideo;
            }
        }

        public bool CanAccessLiveVideoOnAnyServer
        {
            get
            {
                return this.workspacePermissionsCache.TotalPermissions.CanAccessLiveVideo;
            }
        }

        public AccessResult GetWorkspaceAccess(IWorkspaceControlViewModel workspace)
        {
            Parameter.RequiresNotNull(workspace, nameof(workspace));

            // If permissions has not yet been resolved. Use a temporary state until we have the permissions (we use Unknown to keep the UI in view mode)
            if (!this.workspacePermissionsCache.IsPermissionsFlushed)
            {
                return new AccessResult(Access.Unknown, Access.Unknown);
            }

            // GetPermissionEvaluator uses First, so an identifier without a registered evaluator
            // throws here instead of returning a result.
            var permissionEvaluator = this.permissionEvaluatorProvider.GetPermissionEvaluator(workspace.Identifier);
            return permissionEvaluator.Evaluate();
        }

        /// <summary>
        /// Virtual, so a derived class can override how the notification is raised.
        /// </summary>
        protected virtual void OnPermissionsChanged(EventArgs e)
        {
            this.RaiseEvent(this.PermissionsChanged, e);
        }

        /// <summary>
        /// The null check is needed because PermissionsChanged gets no default handler in this
        /// class, unlike the events in the cache and selection service. With no subscribers, the
        /// raise is skipped.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e)
            where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
